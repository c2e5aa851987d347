/*
 * Every 0.2 s it reads the player's Health, hides every health-bar sprite and then shows the one
 * sprite that matches the health.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class HealthPixelBar : MonoBehaviour
{
    [Header ("Set the Health Bar Sprites")]
    public GameObject[] healthSprites;

    public CharacterBehavior tempPlayer;
    int currentHealth;
    void Start ()
    {
        tempPlayer = GameObject.FindGameObjectWithTag ("Player").GetComponent <CharacterBehavior> ();

        InvokeRepeating ("InvokeCountHealth", 0.2f, 0.2f);
    }

    void InvokeCountHealth()
    {
        currentHealth = tempPlayer.Health;

        for (int i = 0; i < healthSprites.Length; i++) {
            healthSprites [i].SetActive (false);
        }

        // Integer division picks the sprite for each band of ten, so health 45 shows index 4.
        healthSprites [currentHealth / 10].SetActive (true);
    }
}
