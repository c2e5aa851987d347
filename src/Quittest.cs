/*
 * Resets the "checka" checkpoint value to 0 when the application quits.
 */
using UnityEngine;

public class Quittest : MonoBehaviour {

	void OnApplicationQuit () {
		PlayerPrefs.SetInt ("checka", 0);
	}
}
