/*
 * Runs a boss fight on timers. Every 1.5 s it spawns a dummy at a random x within 2 units of the
 * player, at height 1.5. Every fifth spawn it picks a new quarter-turn camera angle, and Update
 * eases the camera toward that angle. After six such turns it stops spawning and, 2 s later, swaps
 * the battle object for the end dialogue and sets the camera back upright.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class BossOne : MonoBehaviour
{
    public Transform pointA;
    public Transform pointB;
    public GameObject dummyPrefab;
    public GameObject endDialogue;
    public GameObject endBattle;
    public AudioClip[] sound;

    GameObject player;
    int count;
    int countToStop;
    int tempChoose;
    Quaternion quatB;
    CameraController tempCamera;

    void Start ()
    {
        tempCamera = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent <CameraController> ();

        player = GameObject.FindGameObjectWithTag ("Player");
        InvokeRepeating ("DummyAttack", 1.5f, 1.5f);
    
    }

    void Update()
    {
        
        // Lerping by deltaTime*2 each frame closes a share of the remaining angle every frame, so
        // the camera eases toward quatB rather than snapping to it.
        tempCamera.transform.rotation = Quaternion.Lerp (tempCamera.transform.rotation, quatB, Time.deltaTime * 2);
    }

    void DummyAttack()
    {
        count++;

        // The spawn range is re-centred on the player before each spawn, so dummies follow the
        // player.
        pointA.position = new Vector2 ( (player.transform.position.x - 2), 1.5f);
        pointB.position = new Vector2 ( (player.transform.position.x + 2), 1.5f);

        Vector2 pos = new Vector2 (Random.Range(pointA.position.x, pointB.position.x), pointA.position.y);

        Instantiate (dummyPrefab, pos, Quaternion.Euler (0,0,0));
        PersistentSingleton<SoundManager>.Instance.PlaySound (sound[1], transform.position, true, false);

        // count runs 1 to 5 and resets, so each camera turn comes after five spawns. On the sixth
        // turn, after 30 spawns and about 45 s, countToStop exceeds 5.
        if (count > 4) 
        {
            count = 0;

            countToStop++;

            CameraRotate ();

            if (countToStop > 5) {
                CancelInvoke ();
                Invoke ("EndBattle", 2f);
            }
        }

            
    }

    void CameraRotate()
    {
        tempCamera = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent <CameraController> ();
        int lastInt;
        lastInt = tempChoose;

        tempChoose = Random.Range (0, 4);

        // Re-rolls until the angle differs from the previous one, so every turn visibly changes
        // the view.
        while (lastInt == tempChoose) {
            tempChoose = Random.Range (0, 4);
        }

        // The last turn is forced to 0 degrees, so the camera is upright before the battle ends.
        if (countToStop > 5) {
            tempChoose = 0;
        }

        int z = 0;

        if (tempChoose == 0) {
            z = 0;
        }

        if (tempChoose == 1) {
            z = 90;
        } 


        if (tempChoose == 2) {
            z = 180;
        }


        if (tempChoose == 3) {
            z = 270;
        }

        PersistentSingleton<SoundManager>.Instance.PlaySound (sound[0], transform.position, true, false);



        quatB = Quaternion.Euler (0,0,z);
    }

    void EndBattle()
    {
        endDialogue.SetActive (true);
        endBattle.SetActive (false);
        quatB = Quaternion.Euler (0, 0, 0);
    }
}
