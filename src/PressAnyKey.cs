/*
 * Loads the scene named LevelName after a delay, on a key or joystick press, or from a UI button,
 * with an optional fade.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class PressAnyKey : MonoBehaviour {
	public bool pressOn;
	public bool pressHere;
	public bool direct;
	public bool fadeOn;
	public string LevelName;
	public int timeToLoad=3;

	void Start () {
		// With neither press mode set, the load is scheduled after timeToLoad seconds and all
		// PlayerPrefs are deleted.
		if (pressOn==false && pressHere==false) {
			Invoke ("GoTo", timeToLoad);
			PlayerPrefs.DeleteAll ();
		}


		if(fadeOn==true){
			GameObject.Find("UICamera").GetComponent<GUIManager>().FaderOn(true,3f);
		}
	}
	void Update () {
		if (pressOn == true) {
			// Joystick 1 buttons 0 to 19 are polled by name; the return avoids a second load when
			// anyKeyDown also fires.
			for (int i = 0; i < 20; i++) {
		
				if (Input.GetKeyDown ("joystick 1 button " + i)) {
					LoadingSceneManager.LoadScene (LevelName);
					return;
				}
			}
			if (Input.anyKeyDown) {
				
				LoadingSceneManager.LoadScene (LevelName);
			}
		}
		
	}

	void GoTo(){
		// direct loads through Application.LoadLevel instead of LoadingSceneManager.
		if (direct == true) {

			Application.LoadLevel (LevelName);
		} else {
			LoadingSceneManager.LoadScene (LevelName);
		}
	}

	public void ButtonPressHere(){
		LoadingSceneManager.LoadScene (LevelName);
		}
}
