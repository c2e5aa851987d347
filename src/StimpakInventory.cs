/*
 * Holds the stimpak count and its on-screen text. Pickups add one at a time, and UseStimpak spends
 * one to heal the player, freezes movement and then releases it after a short cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class StimpakInventory : MonoBehaviour
{
    [Header ("Set how much Health must be recovery")]
    public int healthGive;

    [Header ("Set the text where will appers the amount")]
    public Text amountText;

    [Header ("Set the clip when use health")]
    public AudioClip useSFX;

    /// <summary>
    /// Starts at zero, so nothing can be used until AddStimpak has run.
    /// </summary>
    private int amount;
    private bool isUsing;

    /// <summary>
    /// Set by WeaponController's Start. UseStimpak needs it to be assigned first.
    /// </summary>
    [HideInInspector]public CharacterBehavior player;

    void Awake ()
    {
        // Other scripts locate this object with GameObject.Find("Stimpak"), so the name must stay
        // exactly this.
        this.gameObject.name = "Stimpak";
    }

    public void UseStimpak()
    {
        // Healing is refused while health is above 69.
        if (player.Health > 69)
            return;
        
        // isUsing blocks further uses until the cooldown coroutine clears it, 0.5 s later.
        if (amount > 0 && !isUsing) {
            isUsing = true;
            amount--;
            amountText.text = amount.ToString();
            player.GiveHealth (healthGive, this.gameObject);
            player.BehaviorState.MeleeAttacking = true;
            player.StopMovement ();
            PersistentSingleton<SoundManager>.Instance.PlaySound (useSFX,transform.position,true,false);
            StartCoroutine (RoutineUseCooldown ());
		}
    }

    public void AddStimpak(GameObject instigator)
    {
        amount++;
        amountText.text = amount.ToString();
        Destroy (instigator);
    }

    IEnumerator RoutineUseCooldown()
    {
        // MeleeAttacking is cleared after 0.2 s. Use and movement are released 0.3 s after that.
        yield return new WaitForSeconds (0.2f);

        player.BehaviorState.MeleeAttacking = false;
        yield return new WaitForSeconds (0.3f);
        isUsing = false;
        player.StopMove = false;
        player.CombatMove = false;

	}

}
