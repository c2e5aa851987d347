/*
 * Walks quest steps in order. When the current QuestOrigin object becomes inactive, its paired
 * QuestResult is activated and the named extras in Results, destroys and morals are switched on or
 * off. After the last step, polling stops and the component removes itself.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using MoreMountains;
using UnityEngine;

public class QuestsPaths : MonoBehaviour {


	public GameObject[] QuestOrigin;
	public GameObject[] QuestResult;
	[Header("Set for Double Results")]
	public GameObject[] Results;
	public GameObject[] destroys;
	public GameObject[] morals;


	/// <summary>
	/// Indexes QuestOrigin and QuestResult together, so the two arrays are paired by position;
	/// ChangeCycke sets it directly.
	/// </summary>
	private int currentCycle;
	private bool endCycle;


	void Start () 
	{
		if (morals.Length != 0) {
			InvokeRepeating ("QuestUpdate", 0.1f, 0.1f);

		} else {
			InvokeRepeating ("QuestUpdate", 1, 1);
		}
	}

	void QuestUpdate () {
		if (endCycle==false && QuestOrigin[currentCycle].activeSelf==false) {
			
			QuestResult[currentCycle].SetActive (true);
			if (Results.Length > 0) {
				DoubleResults (QuestResult [currentCycle]);
			}
			if (destroys.Length > 0) {
				DestroyByResults (QuestResult [currentCycle]);
			}

			if (morals.Length > 0) {
				MoralResults (QuestResult [currentCycle]);
			}

			if (currentCycle < QuestOrigin.Length - 1) {
				currentCycle++;
			
			} else {
				endCycle = true;
				CancelInvoke ("QuestUpdate");
				Destroy (gameObject.GetComponent<QuestsPaths> ());
			}

		}
	}

	void DoubleResults(GameObject origin){	
		for (int i = 0; i < Results.Length; i++) {
			// Results is read in pairs: the entry named like the finished result is followed by
			// the object to switch on. For example, in [A, B], result A activates B.
			if (Results [i].name == origin.name) {
				Results [i + 1].SetActive (true);
			}
		}

	}
	void DestroyByResults(GameObject origin){	
		for (int i = 0; i < destroys.Length; i++) {
			if (destroys [i].name == origin.name) {
				destroys [i + 1].SetActive (false);
			}
		}
	}

	void MoralResults(GameObject origin){

		for (int i = 0; i < morals.Length; i++) {
			if (morals [i].name == origin.name) {
				// The PlayerPrefs value under the result's name chooses the branch: 1 activates
				// the next entry, -1 the one after, and a missing key reads 0, which activates
				// neither.
				if (PlayerPrefs.GetInt (origin.name) == 1) {
					morals [i + 1].SetActive (true);
				}
				if (PlayerPrefs.GetInt (origin.name) == -1) {
					morals [i + 2].SetActive (true);
				}
			}
		}

	}

	public void ChangeCycke (int number){
		currentCycle = number;
	}
}
