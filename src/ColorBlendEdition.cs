/*
 * On Awake, and only when furns is set, configures the required SpriteColorBlend with bump-lit
 * lighting, 0.25 shininess and a solid pixel operation; otherwise the component is left as set in
 * the inspector.
 */
using SpriteColorFX;
using UnityEngine;

[RequireComponent (typeof (SpriteColorBlend))]
public class ColorBlendEdition : MonoBehaviour 
{
	[Header ("Presets for Color Blend")]
	public bool furns;
	
	private SpriteColorBlend colorFXObject;
	
	private void Awake()
	{
		if(furns)
		{
			colorFXObject = GetComponent<SpriteColorBlend>();
			colorFXObject.LightMode = LightMode.BumpLit;
			colorFXObject.shininess = 0.25f;
			colorFXObject.pixelOp = SpriteColorHelper.PixelOp.Solid;
		}
	}
}
