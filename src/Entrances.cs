/*
 * Moves the player through entrances. Left and right types shift the player horizontally by
 * distanceX as soon as they enter the trigger. Up and down types show an arrow while the player
 * stays inside, and on up input they move the player to a point distanceY above or below the
 * entrance. The static verticalCooldown is shared by every instance, so after one vertical move no
 * entrance can make another for half a second.
 */
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;

[RequireComponent (typeof (BoxCollider2D))]
public class Entrances : MonoBehaviour 
{
	[Header ("Set The Type of the Entrance")]
	public entraceType currentEntrance;
	public float distanceX = 5;
	public float distanceY = 5;
	public GameObject spriteArrow;
	public AudioClip entranceSFX;
	
	/// <summary>
	/// Static: one entrance sets it and that entrance's delayed InvokeVerticalCooldown clears it,
	/// blocking vertical moves on all entrances in between.
	/// </summary>
	public static bool verticalCooldown;
	
	private float upButton;
	private bool verticalReady;
	private Vector2 verticalPosition;
	private GameObject character;
	
	private void Start()
	{
		GetComponent<BoxCollider2D> ().isTrigger = true;
		spriteArrow.SetActive (false);
	}
	
	private void Update()
	{
		if (verticalReady) 
		{
			upButton = CrossPlatformInputManager.GetAxis ("Vertical");
			
			// verticalReady and verticalPosition come from OnTriggerStay2D. Any positive Vertical
			// value counts, not only a full press.
			if (upButton>0 && !verticalCooldown) 
			{
				character.transform.position = verticalPosition;
				PersistentSingleton<SoundManager>.Instance.PlaySound(entranceSFX, transform.position, true, false);
				
				verticalCooldown = true;
				Invoke ("InvokeVerticalCooldown", 0.5f);
			}
		}
	}
	
	private void OnTriggerEnter2D(Collider2D col)
	{
		if(col.transform.tag == "Player")
		{
			if(currentEntrance == entraceType.left)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(entranceSFX, transform.position, true, false);
				
				// Example: a player at x 10 with distanceX 5 lands at x 5, keeping the same y.
				col.transform.position = new Vector2(col.transform.position.x - distanceX, col.transform.position.y);
			}
			
			if(currentEntrance == entraceType.right)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(entranceSFX, transform.position, true, false);
				
				col.transform.position = new Vector2(col.transform.position.x + distanceX, col.transform.position.y);
			}
		}
	}
	
	private void OnTriggerStay2D(Collider2D col)
	{
		if(col.transform.tag == "Player")
		{
			// Only up and down entrances set verticalReady, as only they set verticalPosition.
			character = col.transform.gameObject;
			verticalReady = currentEntrance == entraceType.up || currentEntrance == entraceType.down;
			
			if(currentEntrance == entraceType.up)
			{
				spriteArrow.SetActive(true);
				// The target uses the entrance's x, not the player's: an entrance at (3, 0) with
				// distanceY 5 sends the player to (3, 5).
				verticalPosition = new Vector2(transform.position.x, transform.position.y + distanceY);
			}
			
			if(currentEntrance == entraceType.down)
			{
				spriteArrow.SetActive(true);
				verticalPosition = new Vector2(transform.position.x, transform.position.y - distanceY);
			}
		}
	}
	
	private void OnTriggerExit2D(Collider2D col)
	{
		if(col.transform.tag == "Player")
		{
			// Only vertical entrances clear their state on exit; left and right ones keep
			// character.
			if(currentEntrance == entraceType.up || currentEntrance == entraceType.down)
			{
				verticalPosition = Vector2.zero;
				verticalReady = false;
				spriteArrow.SetActive(false);
			}
		}
	}
	
	private void InvokeVerticalCooldown()
	{
		verticalCooldown = false;
	}
}
