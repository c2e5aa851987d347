/*
 * Every second, deactivates this object once none of the triggers is active; any active trigger
 * postpones this until the next check.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using MoreMountains;

public class QuestTriggers : MonoBehaviour {
	[Header("Set the quest trigger")]
	public GameObject[] triggers;

	void Start () 
	{
		InvokeRepeating ("InvokeCheckTriggers", 1, 1);
	}
	void InvokeCheckTriggers () {

		for (int i = 0; i < triggers.Length; i++) {
			if (triggers [i].activeSelf == true) {
				return;
			}
		}
		gameObject.SetActive (false);
	}
}
