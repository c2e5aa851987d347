/*
 * Lets either the player or one enemy hide at this spot. The player hides and comes out with full
 * up input while inside the trigger. An enemy hides on entering if its AI asks for it (SupremeAI
 * goHide or SoldierAI isDetected) and it stands on this spot's side of the player. tempPlayer
 * holds the single occupant, and hide is a toggle flipped by HideSetting, so each hide needs
 * exactly one matching unhide. While someone is hidden, a platform collider is enabled and
 * flickered by a coroutine, and hidden enemies come out to fire after 2 to 4 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;

[RequireComponent (typeof (BoxCollider2D))]
public class HideSpot : MonoBehaviour 
{
	public GameObject spriteSignalUp;
	public float upButton;
	public bool readyHide;
	/// <summary>
	/// Holds the current occupant, player or enemy. The player leaving clears it, while enemies are
	/// cleared in ForceUnhide and CheckPositionY.
	/// </summary>
	public GameObject tempPlayer;
	public AIShootOnSight enemyShoot;
	public bool hide, verticalCooldown;
	public BoxCollider2D plataformCollider;
	public bool Left;
	public bool wallChecked;
	
	private bool forceUnhideCount;
	private GameObject player;
	private CameraController mainCam;
	
	private void Start()
	{
		plataformCollider.enabled = false;
		spriteSignalUp.SetActive (false);
		player = GameObject.FindGameObjectWithTag ("Player");
		mainCam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraController> ();
	}
	
	private void Update()
	{
		upButton = CrossPlatformInputManager.GetAxis ("Vertical");
		
		// The axis must equal exactly 1, so a partial tilt does nothing. verticalCooldown stays
		// set for 0.5 s after each toggle, so a held press cannot hide and then unhide at once.
		if(upButton == 1 && !verticalCooldown)
		{
			// Hiding is refused while the player's CharacterShoot reports shooting.
			if(readyHide && !hide && tempPlayer.GetComponent<CharacterShoot>().isShooting == false)
				HidePlayer ();
			else if(hide)
				UnhidePlayer ();
		}
	}
	
	private void OnTriggerEnter2D(Collider2D col)
	{
		if(col.transform.tag == "Player")
		{
			if(tempPlayer != null)
			{
				// A player entering while an enemy is hidden evicts the enemy before taking the
				// spot.
				if(hide)
					ForceUnhide();
			}
			
			spriteSignalUp.SetActive(true);
			readyHide = true;
			tempPlayer = col.transform.gameObject;
		}
		
		if(col.transform.tag == "Enemy")
		{
			if(!hide && tempPlayer == null)
			{
				if(col.GetComponent<SupremeAI>() != null && col.GetComponent<SupremeAI>().goHide == true)
				{
					// With Left false the enemy must be to the right of the player; with Left true
					// it must be to the left.
					if(col.transform.position.x > player.transform.position.x && !Left)
					{
						tempPlayer = col.transform.gameObject;
						HideEnemy ();
					}
					
					if(col.transform.position.x < player.transform.position.x && Left)
					{
						tempPlayer = col.transform.gameObject;
						HideEnemy ();
					}
				}
				
				if(col.GetComponent<SoldierAI>() != null && col.GetComponent<SoldierAI>().isDetected == true)
				{
					if(col.transform.position.x > player.transform.position.x && !Left)
					{
						tempPlayer = col.transform.gameObject;
						HideEnemy ();
					}
					
					if(col.transform.position.x < player.transform.position.x && Left)
					{
						tempPlayer = col.transform.gameObject;
						HideEnemy ();
					}
				}
			}
		}
	}
	
	private void OnTriggerExit2D(Collider2D col)
	{
		if(col.transform.tag == "Player")
		{
			spriteSignalUp.SetActive (false);
			readyHide = false;
			tempPlayer = null;
		}
	}
	
	private void HideSetting()
	{
		// Flips rather than sets, so a call made while already in the wanted state inverts it.
		hide = !hide;
		
		if(hide)
		{
			plataformCollider.enabled = true;
			StartCoroutine (RoutineHideOpen ());
			tempPlayer.GetComponent<Animator> ().SetBool ("Hide", true);
			
			if(Left)
			{
				tempPlayer.transform.localScale = new Vector2 (-1, 1);
				// The occupant is placed 0.5 units beside the first child's x, to its right for
				// Left and to its left otherwise, keeping its own y. Only the non-Left case moves
				// its sprite to the Background sorting layer.
				tempPlayer.transform.position = new Vector2 (transform.GetChild(0).transform.position.x + 0.5f, tempPlayer.transform.position.y);
			}
			else
			{
				tempPlayer.transform.localScale = new Vector2 (1, 1);
				tempPlayer.transform.position = new Vector2 (transform.GetChild(0).transform.position.x - 0.5f, tempPlayer.transform.position.y);
				tempPlayer.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
			}
		}
		
		if(!hide)
		{
			// Ends RoutineHideOpen, which would otherwise keep toggling the platform collider.
			StopAllCoroutines();
			plataformCollider.enabled = false;
			tempPlayer.GetComponent<Animator> ().SetBool ("Hide", false);
			
			if(Left)
				tempPlayer.transform.localScale = new Vector2 (-1, 1);
			else
				tempPlayer.transform.localScale = new Vector2 (1, 1);
		}
	}
	
	private void HidePlayer()
	{
		HideSetting();
		
		verticalCooldown = true;
		tempPlayer.GetComponent<CharacterBehavior> ().StopMovement ();
		tempPlayer.GetComponent<CharacterBehavior> ().Permissions.ShootEnabled = false;
		tempPlayer.GetComponent<CharacterBehavior> ().Permissions.MeleeAttackEnabled = false;
		tempPlayer.GetComponent<CharacterBehavior>().BehaviorState.MeleeAttacking = false;
		transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("Hide");
		
		if(Left)
		{
			// Left spots shift the camera by +5 on x and others by -5; UnhidePlayer resets it to 2
			// after 3 seconds.
			mainCam.CameraOffset = new Vector3(5, 1, 0);
		}
		else
		{
			mainCam.CameraOffset = new Vector3(-5, 1, 0);
		}
		
		Invoke ("InvokeVerticalCooldown", 0.5f);
	}
	
	private void UnhidePlayer()
	{
		// Only a Player-tagged occupant is released here. Hidden enemies come out through
		// InvokeEnemyFiring or ForceUnhide.
		if(tempPlayer == null || tempPlayer.tag != "Player")
			return;
		
		HideSetting();
		
		verticalCooldown = true;
		tempPlayer.GetComponent<CharacterBehavior> ().StopMove = false;
		tempPlayer.GetComponent<CharacterBehavior> ().CombatMove = false;
		tempPlayer.GetComponent<CharacterBehavior> ().Permissions.ShootEnabled = true;
		tempPlayer.GetComponent<CharacterBehavior> ().Permissions.MeleeAttackEnabled = true;
		tempPlayer.GetComponent<CharacterBehavior> ().Flip();
		tempPlayer.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
		
		Invoke ("InvokeVerticalCooldown", 0.5f);
		// Cancelling first restarts the 3-second delay if the player unhides again before it runs.
		CancelInvoke ("InvokeCorrectCamera");
		Invoke ("InvokeCorrectCamera", 3f);
	}
	
	public void HideEnemy()
	{
		HideSetting();
		
		if(tempPlayer.GetComponent<SupremeAI>() != null)
		{
			enemyShoot = tempPlayer.GetComponent<AIShootOnSight>();
			tempPlayer.GetComponent<SupremeAI>().hideSpot = GetComponent<HideSpot>();
			tempPlayer.GetComponent<SupremeAI>().isWall = false;
			tempPlayer.GetComponent<SupremeAI>().isHide = true;
			tempPlayer.GetComponent<SupremeAI>().Speed = 0;
			transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("HideEnemy");
			
			// A SupremeAI without AIShootOnSight gets no firing timer, while the SoldierAI branch
			// below schedules one in every case.
			if(enemyShoot != null)
			{
				Invoke ("InvokeEnemyFiring", Random.Range(2f, 4f));
			}
		}
		
		if(tempPlayer.GetComponent<SoldierAI>() != null)
		{
			tempPlayer.GetComponent<AIShootOnSight>().hideSpot = gameObject.GetComponent<HideSpot>();
			tempPlayer.GetComponent<SoldierAI>().isWall = false;
			tempPlayer.GetComponent<SoldierAI>().isHide = true;
			tempPlayer.GetComponent<SoldierAI>().Speed = 0;
			transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("HideEnemy");
			
			Invoke ("InvokeEnemyFiring", Random.Range(2f, 4f));
		}
	}
	
	public void UnhideEnemy()
	{
		HideSetting();
		
		tempPlayer.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
		
		if(tempPlayer.GetComponent<SoldierAI>() != null)
		{
			tempPlayer.GetComponent<SoldierAI>().Speed = 6;
			// CheckPositionY may release the soldier and set tempPlayer to null, which is why
			// ForceUnhide and InvokeEnemyFiring test it afterwards.
			CheckPositionY();
		}
	}
	
	private void ForceUnhide()
	{
		UnhideEnemy();
		
		if(tempPlayer != null && tempPlayer.GetComponent<SupremeAI>() != null)
		{
			CancelInvoke("InvokeEnemyFiring");
			tempPlayer.GetComponent<SupremeAI>().Speed = 6;
			tempPlayer.GetComponent<SupremeAI>().goHide = false;
			tempPlayer.GetComponent<SupremeAI>().isHide = false;
			tempPlayer.GetComponent<SupremeAI>().ResetDirection();
			// Clearing tempPlayer here makes the SoldierAI branch below skip.
			tempPlayer = null;
		}
		
		if(tempPlayer != null && tempPlayer.GetComponent<SoldierAI>() != null)
		{
			CancelInvoke("InvokeEnemyFiring");
			tempPlayer.GetComponent<SoldierAI>().Speed = 6;
			tempPlayer.GetComponent<SoldierAI>().ResetDirection();
			tempPlayer.GetComponent<SoldierAI>().isHide = false;
			tempPlayer.GetComponent<AIShootOnSight>().hideSpot = null;
			tempPlayer = null;
		}
	}
	
	private void InvokeEnemyFiring()
	{
		// Hide flips off before firing. If the occupant is gone or inactive, pending fire calls
		// are cancelled instead.
		UnhideEnemy();
		
		if(tempPlayer != null && tempPlayer.activeSelf == true)
		{
			tempPlayer.GetComponent<AIShootOnSight>().HideFiring();
		}
		else
		{
			CancelInvoke ("InvokeEnemyFiring");
		}
	}
	
	private void InvokeVerticalCooldown()
	{
		verticalCooldown = false;
	}
	
	private void InvokeCorrectCamera()
	{
		mainCam.CameraOffset = new Vector3(2, 1, 0);
	}
	
	private void CheckPositionY()
	{
		// Releases the soldier when it sits more than one unit below the player, or when the
		// player's Health is 0. Example: an enemy at y 0 with the player at y 1.5 gives 1 < 1.5,
		// so the soldier is released.
		if(tempPlayer.transform.position.y+1 < player.transform.position.y || player.GetComponent<CharacterBehavior>().Health == 0)
		{
			tempPlayer.GetComponent<SoldierAI>().isDetected = false;
			
			CancelInvoke("InvokeEnemyFiring");
			
			tempPlayer.GetComponent<AIShootOnSight>().hideSpot = null;
			
			StopAllCoroutines();
			
			plataformCollider.enabled = false;
			tempPlayer.GetComponent<Animator> ().SetBool ("Hide", false);
			if(Left)
			{
				tempPlayer.transform.localScale = new Vector2 (-1, 1);
			}
			else
			{
				tempPlayer.transform.localScale = new Vector2 (1, 1);
			}
			tempPlayer.GetComponent<SoldierAI>().isHide = false;
			tempPlayer.GetComponent<Animator> ().SetBool ("Hide", false);
			tempPlayer.GetComponent<SoldierAI>().Speed = 6;
			tempPlayer.GetComponent<SoldierAI>().ResetDirection();
			tempPlayer = null;
		}
	}
	
	IEnumerator RoutineHideOpen()
	{
		// The platform stays on for 0.5–3 s, then off for 0.5–2 s, and the loop repeats while hide
		// is true.
		yield return new WaitForSeconds (Random.Range(0.5f, 3f));
		plataformCollider.enabled = false;
		yield return new WaitForSeconds (Random.Range(0.5f, 2f));
		plataformCollider.enabled = true;
		
		if(hide)
			StartCoroutine (RoutineHideOpen ());
	}
}
