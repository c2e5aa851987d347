/*
 * Makes a light pulse and react to nearby characters. A coroutine dims the intensity in steps to a
 * quarter of its starting value, raises it back and repeats. While a Player- or Enemies-layer
 * collider stays in the trigger, the range scales with its horizontal distance from the block,
 * never dropping below 1.5, and the range is restored on exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(Light))]
[RequireComponent (typeof (BoxCollider2D))]
public class LightBlock : MonoBehaviour 
{
	[Header ("Presets")]
	public bool plants;
	
	private BoxCollider2D boxCollider;
	private Light boxLight;
	private float standardRange, standardIntensity, distance;
		
	private void Start()
	{
		boxLight = GetComponent<Light>();
		
		if(plants)
		{
			boxLight.range = 2;
			boxLight.intensity = 3;
		}
		
		// The base values are read after the plants preset, so the preset becomes the baseline for
		// both scaling and flashing.
		standardRange = boxLight.range;
		standardIntensity = boxLight.intensity;
		
		boxCollider = GetComponent<BoxCollider2D>();
		// The trigger is resized to 1 by 0.5 whatever the inspector set.
		boxCollider.size = new Vector2(1, 0.5f);
		boxCollider.isTrigger = true;
		
		StartCoroutine (RoutineFlashLight ());
	}
	
	private void OnTriggerStay2D(Collider2D col)
	{
		if(col.transform.gameObject.GetComponent<LightBlock>() != null)
			return;
		
		if(gameObject.layer == LayerMask.NameToLayer("Foreground"))
			return;
		
		// Only a collider on the Player or Enemies layer changes the range.
		if(col.gameObject.layer != LayerMask.NameToLayer("Player") && col.gameObject.layer != LayerMask.NameToLayer("Enemies"))
			return;
		
		if(col.transform.position.x < this.transform.position.x)
		{
			// distance is the absolute x offset, and y plays no part. Example: standardRange 2
			// with a character 0.5 units away gives range 1, which is raised to 1.5.
			distance = this.transform.position.x - col.transform.position.x;
		}
		
		if(col.transform.position.x > this.transform.position.x)
		{
			distance = col.transform.position.x - this.transform.position.x;
		}
		
		boxLight.range = standardRange * distance;
		
		if(boxLight.range < 1.5f)
			boxLight.range = 1.5f;
	}
	
	private void OnTriggerExit2D(Collider2D col)
	{
		// Any collider leaving restores the base range, including ones the stay checks ignore.
		boxLight.range = standardRange;
	}
	
	IEnumerator RoutineFlashLight()
	{
		// The int overload gives a whole-second start delay from 0 to 4.
		yield return new WaitForSeconds (Random.Range(0, 5));
		
		// Each 0.1 s step changes the intensity by a fiftieth of its base, so falling to a quarter
		// takes about 38 steps, and rising back takes about the same.
		for(int i = 0; boxLight.intensity>standardIntensity/4; i++)
		{
			yield return new WaitForSeconds (0.1f);
			boxLight.intensity = boxLight.intensity - (standardIntensity/50);
		}
		
		for(int i = 0; boxLight.intensity<standardIntensity; i++)
		{
			yield return new WaitForSeconds (0.1f);
			boxLight.intensity = boxLight.intensity + (standardIntensity/50);
		}
		
		StartCoroutine (RoutineFlashLight ());
	}
}
