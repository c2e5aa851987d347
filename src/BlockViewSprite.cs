/*
 * Shows or hides the sprites object while a Player-tagged collider is inside this trigger:
 * normally hidden on entry and shown again on exit, with inverse reversing both.
 */
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.CrossPlatformInput;

[RequireComponent (typeof (BoxCollider2D))]
public class BlockViewSprite : MonoBehaviour 
{
	public GameObject sprites;
	/// <summary>
	/// When true, entry shows sprites and exit hides them.
	/// </summary>
	public bool inverse;
	
	private void Start()
	{
	}
	
	private void OnTriggerEnter2D(Collider2D col)
	{
		if(col.transform.tag == "Player")
		{
			if(!inverse)
				sprites.SetActive(false);
			else
				sprites.SetActive(true);
		}
	}
	
	private void OnTriggerExit2D(Collider2D col)
	{
		if(col.transform.tag == "Player")
		{
			if(!inverse)
				sprites.SetActive(true);
			else
				sprites.SetActive(false);
		}
	}
}
