/*
 * Restores a checkpoint on scene start from the "checka" PlayerPrefs value. A value of 1 or 2
 * activates the dog, moves the dog and the player to fixed spots, sets the main quest's cycle and
 * makes the Health (7) sprite fully opaque. Any other value leaves the scene as loaded.
 */
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnitySampleAssets.CrossPlatformInput;
using UnityEngine.UI;

public class DreamCheckPoint : MonoBehaviour 
{
	private GameObject dog, player;
	private QuestsPaths mainQuest;
	private SpriteRenderer health;
	
	private void Start()
	{
		// Only the object that FindGameObjectWithTag returns for CheckPoint keeps this component
		// and persists across scene loads; on any other object the component destroys itself.
		if(GameObject.FindGameObjectWithTag("CheckPoint") != gameObject)
			Destroy (this);
		else
			DontDestroyOnLoad(this);
		
		// The dog used here is the first child of the Dog-tagged object, and its own first child
		// is switched off below.
		dog = GameObject.FindGameObjectWithTag("Dog").transform.GetChild(0).gameObject;
		player = GameObject.FindGameObjectWithTag("Player");
		
		mainQuest = GameObject.Find("Main Quest").GetComponent<QuestsPaths>();
		
		if(PlayerPrefs.GetInt("checka") == 1)
		{
			dog.SetActive(true);
			dog.transform.position = new Vector2(82f, -2f);
			dog.transform.GetChild(0).gameObject.SetActive(false);
			
			player.transform.position = new Vector2(84f, -2f);
			
			// Value 1 maps to cycle 2 and value 2 to cycle 3; in both cases the player is placed 2
			// units right of the dog.
			mainQuest.ChangeCycke(2);
			
			health = GameObject.Find("Health (7)").GetComponent<SpriteRenderer>();
			health.color = new Color(1, 1, 1, 1);
		}
		
		if(PlayerPrefs.GetInt("checka") == 2)
		{
			dog.SetActive(true);
			dog.transform.position = new Vector2(150f, -2f);
			dog.transform.GetChild(0).gameObject.SetActive(false);
			
			player.transform.position = new Vector2(152f, -2f);
			
			mainQuest.ChangeCycke(3);
			
			health = GameObject.Find("Health (7)").GetComponent<SpriteRenderer>();
			health.color = new Color(1, 1, 1, 1);
		}
	}
}
