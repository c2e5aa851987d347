/*
 * Groups switchable level behaviours for one collider, chosen by the bool fields. When the Player
 * enters, it can set an animator bool, reveal a sprite, switch music, store a checkpoint, open a
 * door, flip or drop objects and start a collapse. Ongoing effects such as fading, camera zoom and
 * rotation, and distance-based volume run through InvokeRepeating every 0.1 s. Leaving the trigger
 * undoes the sprite, zoom, rotation and volume effects. A MeleeWeapon hit scatters the children
 * when punched is set.
 */
using UnityEngine;
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using MoreMountains;

[RequireComponent (typeof(BoxCollider2D))]
public class Triggers : MonoBehaviour
{

	[Header ("Set the name and state that will apply")]
	public string parameterName;
	public bool state;
	/// <summary>
	/// Written to PlayerPrefs under "checka" when checkPoint is set.
	/// </summary>
	public int currentcheck;
	[Header ("Specific Behaviours")]
	public AudioClip doorCreak;
	[Header ("Specific Behaviours")]
	public AudioClip anaTrack;
	public AudioSource music;
	public bool door;
	public bool drops;
	/// <summary>
	/// When true, Start leaves the collider solid instead of turning it into a trigger.
	/// </summary>
	public bool touched;
	public bool punched;
	public bool zoom;
	public bool zoomRotate;
	public bool fallenBuilding;
	public bool triggerSprite;
	public bool flipDummys;
	public bool fallenDummy;
	public bool checkPoint;
	public bool soundDistance;
	public bool becameInvisible;
	public bool anaMusic;
	public GameObject punchedSprite;
	/// <summary>
	/// Seconds each shake offset is held in both collapse coroutines.
	/// </summary>
	public float fallenBuildingTime;
	public AudioClip[] sounds;

	/// <summary>
	/// Keeps the building collapse from starting twice on repeated entries.
	/// </summary>
	bool isCheck;

	void 
	Start ()
	{
		// The other modes work through trigger events, so the collider becomes a trigger.
		if (!touched) {
			GetComponent<BoxCollider2D> ().isTrigger = true;
		}

		// The sprite stays hidden until the Player is inside.
		if (triggerSprite) {
			GetComponent<SpriteRenderer> ().enabled = false;
		}

		if (fallenDummy) {
			// The dummies collapse at start without waiting for the Player.
			StartCoroutine (RoutineFallenDummy ());
		}
	}

	void 
	OnTriggerEnter2D (Collider2D col)
	{
		if (col.transform.tag == "Player") {
			if (GetComponent<Animator> () != null) {
				GetComponent<Animator> ().SetBool (parameterName, state);
			}
			if (triggerSprite) {
				GetComponent<SpriteRenderer> ().enabled = true;
			}
			if (anaMusic) {
				music.clip = anaTrack;
				music.Play ();
				RenderSettings.ambientSkyColor = new Color (1, 1, 1);
			}

			if (becameInvisible) {
				// Each repeating call below runs every 0.1 s until OnTriggerExit2D or the method
				// itself cancels it.
				InvokeRepeating ("InvokeBecameInvisible", 0.1f, 0.1f);
			}
			if (zoom) {
				InvokeRepeating ("InvokeZoom", 0.1f, 0.1f);
			}

			if (zoomRotate) {
				InvokeRepeating ("InvokeZoomRotate", 0.1f, 0.1f);
			}
			if (checkPoint) {
				PlayerPrefs.SetInt ("checka", currentcheck);
			}


			// Deactivating the object ends its events, so this acts once.
			if (touched) {
				gameObject.SetActive (false);
				if (doorCreak != null) {
					SoundManager.Instance.PlaySound (doorCreak, transform.position, true);
				}

			}

			if (soundDistance) {
				InvokeRepeating ("InvokeSoundDistance", 0.1f, 0.1f);
			}

			if (door) {
				// Disabling the collider stops further door events, and the first child is hidden.
				GetComponent<BoxCollider2D> ().enabled = false;
				transform.GetChild (0).gameObject.SetActive (false);
				SoundManager.Instance.PlaySound (doorCreak, transform.position, true);
			}
			if (flipDummys) {
				// Every child is mirrored on X and the creak plays once per child; this component
				// is then disabled.
				foreach (Transform child in transform) {
					child.transform.localScale = new Vector3 (-1, 1, 1);
					SoundManager.Instance.PlaySound (doorCreak, transform.position, true);
					
				}
				GetComponent<Triggers> ().enabled = false;
			}

			if (drops) {
				// A rigidbody with frozen rotation makes the object fall. The collider turns solid
				// so it can land, but it ignores the collider that set it off.
				Rigidbody2D tempRigidbody = gameObject.AddComponent<Rigidbody2D> ();
				tempRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
				GetComponent<BoxCollider2D> ().isTrigger = false;
				Physics2D.IgnoreCollision (gameObject.GetComponent<Collider2D> (), col);
				if (doorCreak != null) {
					SoundManager.Instance.PlaySound (doorCreak, transform.position, true);
					
				}
			}
			if (fallenBuilding && isCheck == false) {
				isCheck = true;
				StartCoroutine (RoutineFallingBuilding ());
			}
		}

		// This check runs for any collider, not only the Player.
		if (punched && col.gameObject.GetComponent<MeleeWeapon> () != null) {

			if (doorCreak != null) {
				SoundManager.Instance.PlaySound (doorCreak, transform.position, true);
			}

			// Each child gets an upward push of 50 to 299 and a sideways push of 200 to 499 away
			// from the Player, since integer Random.Range excludes its maximum. It then moves to
			// the Default layer and stops colliding with the Player.
			foreach (Transform child in transform) {
				punchedSprite.SetActive (false);
				Rigidbody2D tempRigidbody = child.gameObject.GetComponent<Rigidbody2D> ();
				if (tempRigidbody == null)
					tempRigidbody = child.gameObject.AddComponent<Rigidbody2D> ();
				tempRigidbody.AddForce (Vector2.up * Random.Range (50, 300));
				if (GameObject.FindGameObjectWithTag ("Player").transform.position.x < transform.position.x) {
					tempRigidbody.AddForce (Vector2.right * Random.Range (200, 500));
				} else {
					tempRigidbody.AddForce (Vector2.right * -Random.Range (200, 500));
				}
				child.gameObject.layer = LayerMask.NameToLayer ("Default");
				Physics2D.IgnoreCollision (child.gameObject.GetComponent<Collider2D> (), GameObject.FindGameObjectWithTag ("Player").GetComponent<Collider2D> ());
				
			}
		}
	}

	void
	OnTriggerExit2D (Collider2D col)
	{
		// Only the Player's exit undoes effects.
		if (col.transform.tag != "Player") {
			return;
		}
		if (triggerSprite) {
			GetComponent<SpriteRenderer> ().enabled = false;
		}

		if (zoom) {
			// CancelInvoke without arguments stops every repeating call on this component; the
			// zoom goes back to 4.43, the same base that InvokeZoom uses.
			CancelInvoke ();
			CameraController tempCameraController = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraController> ();
			tempCameraController.MinimumZoom = 4.43f;
			tempCameraController.MaximumZoom = 4.43f;
		}
		if (zoomRotate) {
			CameraController tempCameraController = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraController> ();
			tempCameraController.transform.rotation = Quaternion.Euler (0, 0, 0);
			CancelInvoke ();
		}
		if (soundDistance) {
			CancelInvoke ();
			GetComponent<AudioSource> ().volume = 0;
		}
	}

	void 
	OnCollisionEnter2D (Collision2D col)
	{
		// Doors ignore collisions. A solid object that hits anything but the Player freezes after
		// 2 s.
		if (door) {
			return;
		}

		if (touched == false) {
			if (col.transform.tag != "Player") {
				Invoke ("InvokeDesactive", 2);
			}
		}
	}

	void 
	InvokeDesactive ()
	{
		// Removing the rigidbody and disabling the collider leave the object where it landed.
		Destroy (GetComponent<Rigidbody2D> ());
		GetComponent<BoxCollider2D> ().enabled = false;

		GetComponent<Triggers> ().enabled = false;

	}

	void 
	InvokeZoom ()
	{
		CameraController tempCameraController = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraController> ();

		Vector3 player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Transform> ().position;
		
		float tempDistance = Vector2.Distance (player, transform.position);
		// Zoom grows as the Player nears. At distance 4 the extra is 5 - 2 = 3, giving 7.43; from
		// distance 10 on there is no extra.
		float tempDistanceActual = 5 - (tempDistance / 2);
		if (tempDistanceActual > 0) {

			tempCameraController.MinimumZoom = 4.43f + tempDistanceActual;
			tempCameraController.MaximumZoom = 4.43f + tempDistanceActual;

		}else{
			tempCameraController.MinimumZoom = 4.43f;
			tempCameraController.MaximumZoom = 4.43f;
		}
	}

	void 
	InvokeSoundDistance ()
	{
		Vector3 player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Transform> ().position;

		float tempDistance = Vector2.Distance (player, transform.position);
		// Volume is 1 at the object and falls to 0 at distance 10, the reach of the zoom.
		float tempVolume = 1 - (tempDistance / 10);
		if (tempVolume < 0) {
			tempVolume = 0;
		}
		GetComponent<AudioSource> ().volume = tempVolume;
	}

	void 
	InvokeZoomRotate ()
	{
		CameraController tempCameraController = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraController> ();

		Vector3 player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Transform> ().position;

		float tempDistance = Vector2.Distance (player, transform.position);
		// The camera tilt equals distance minus 45 degrees; for example, 45 units gives 0 and 30
		// gives -15.
		float tempDistanceActual = tempDistance-45;

		tempCameraController.transform.rotation = Quaternion.Euler (0, 0, tempDistanceActual);

	}
	void
	InvokeBecameInvisible()
	{
		SpriteRenderer tempSprite = GetComponent<SpriteRenderer> ();
		// Alpha drops 0.1 per call, so from 1 the sprite fades in about ten calls, roughly a
		// second, and then the object is deactivated.
		if (tempSprite.color.a > 0) {

			tempSprite.color = new Color (tempSprite.color.r, tempSprite.color.g, tempSprite.color.b, tempSprite.color.a - 0.1f);
		}else{
			CancelInvoke ();
			gameObject.SetActive (false);
		}

	}

	IEnumerator
	RoutineFallenDummy ()
	{
		// Each child in turn is jittered 22 times, returning to its start after each step, then
		// gets a rigidbody and falls.
		foreach (Transform child in transform) {
			Vector2 tempPosition = child.transform.position;
			for (int i = 0; i < 22; i++) {

				if (Random.Range (0, 2) > 0) {
					child.transform.position = new Vector2 (child.transform.position.x, child.transform.position.y + Random.Range (-0.1f, 0.1f));
				} else {
					child.transform.position = new Vector2 (child.transform.position.x + Random.Range (-0.1f, 0.1f), child.transform.position.y);
				}

				yield return new WaitForSeconds (fallenBuildingTime);
				child.transform.position = tempPosition;	
			}

			child.gameObject.AddComponent<Rigidbody2D> ();
			yield return new WaitForSeconds (0.5f);
			// Integer Random.Range excludes the maximum, so any index of sounds can be picked;
			// sounds needs at least one clip.
			SoundManager.Instance.PlaySound (sounds [(Random.Range (0, sounds.Length))], transform.position, true);
		}

			
	}

	IEnumerator
	RoutineFallingBuilding ()
	{
		// Same shake as RoutineFallenDummy but with 20 steps, a creak at the start, and the random
		// clip played as each child drops.
		SoundManager.Instance.PlaySound (doorCreak, transform.position, true);
		foreach (Transform child in transform) {
			Vector2 tempPosition = child.transform.position;
			for (int i = 0; i < 20; i++) {

				if (Random.Range (0, 2) > 0) {
					child.transform.position = new Vector2 (child.transform.position.x, child.transform.position.y + Random.Range (-0.1f, 0.1f));
				} else {
					child.transform.position = new Vector2 (child.transform.position.x + Random.Range (-0.1f, 0.1f), child.transform.position.y);
				}

				yield return new WaitForSeconds (fallenBuildingTime);
				child.transform.position = tempPosition;	
			}
			SoundManager.Instance.PlaySound (sounds [Random.Range (0, sounds.Length)], transform.position, true);
			child.gameObject.AddComponent<Rigidbody2D> ();

		}

		// After every child is falling, the collider and rigidbody of each child are removed at
		// 0.1 s intervals, fixing each piece where it is at that moment.
		foreach (Transform child in transform) {
			yield return new WaitForSeconds (0.1f);

			child.gameObject.GetComponent<Collider2D> ().enabled = false;
			Destroy (child.gameObject.GetComponent<Rigidbody2D> ());
		}
	}
}
