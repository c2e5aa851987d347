/*
 * Turns its box collider into a trigger. When an object tagged Player enters it, the pickup adds
 * one stimpak to the object named Stimpak, which destroys this pickup.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class StimpakItem : MonoBehaviour
{
    StimpakInventory stimpak;

    void Start ()
    {
        GetComponent <BoxCollider2D>().isTrigger = true;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.tag == "Player") {
            stimpak = GameObject.Find ("Stimpak").GetComponent <StimpakInventory> ();
            stimpak.AddStimpak (this.gameObject);
        }
    }
}
