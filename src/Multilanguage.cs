/*
 * Fills the dialogue lines of a DialogueZone on this object, or of a DialogueZoneMoral when there
 * is no DialogueZone. Lines come from lOne when the static language is 1 and from lTwo when it is
 * 2, copied into a new array once at Start.
 */
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;

public class Multilanguage : MonoBehaviour 
{
	[Multiline]
	public string[] lOne;
	[Multiline]
	public string[] lTwo;
	
	/// <summary>
	/// Static and shared by every instance. SetLanguage only affects components whose Start runs
	/// after the call, and any value other than 1 or 2 leaves the dialogue unchanged.
	/// </summary>
	public static int language = 2;
	
	private DialogueZone dialogue;
	private DialogueZoneMoral dialogueMoral;
	
	private void Start()
	{
		dialogue = GetComponent<DialogueZone>();
		
		if(dialogue == null)
			dialogueMoral = GetComponent<DialogueZoneMoral>();
		
		if(dialogue != null)
		{		
			if(language == 1)
			{
				dialogue.Dialogue = new string[lOne.Length];
				
				for(int a = 0; a<lOne.Length; a++)
					dialogue.Dialogue[a] = lOne[a];
			}
			
			if(language == 2)
			{
				dialogue.Dialogue = new string[lTwo.Length];
				
				for(int b = 0; b<lTwo.Length; b++)
					dialogue.Dialogue[b] = lTwo[b];
			}
		}
		
		if(dialogueMoral != null)
		{		
			if(language == 1)
			{
				dialogueMoral.Dialogue = new string[lOne.Length];
				
				for(int a = 0; a<lOne.Length; a++)
					dialogueMoral.Dialogue[a] = lOne[a];
			}
			
			if(language == 2)
			{
				dialogueMoral.Dialogue = new string[lTwo.Length];
				
				for(int b = 0; b<lTwo.Length; b++)
					dialogueMoral.Dialogue[b] = lTwo[b];
			}
		}
	}
	
	public void SetLanguage(int number)
	{
		language = number;
	}
}
