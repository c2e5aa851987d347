/*
 * Copies the character animator's Speed, Running and Hide values into this object's animator every
 * frame, so the weapon's animation matches the body.
 */
using UnityEngine;

public class WeaponAnimator : MonoBehaviour
{
    [Header ("Set the Character GameObject")]
    public Animator character;

    Animator weapon;

	void Start ()
    {
        weapon = this.GetComponent <Animator> ();
	}

	void Update ()
    {
        weapon.SetFloat ("Speed", character.GetFloat ("Speed"));
        weapon.SetBool ("Running", character.GetBool ("Running"));
        weapon.SetBool ("Hide", character.GetBool ("Hide"));
	}
}
