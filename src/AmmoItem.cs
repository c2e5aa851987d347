using UnityEngine;

// Ammunition controls the collectable item and what type of ammo the item will give.
[RequireComponent(typeof(BoxCollider2D))]
public class AmmoItem : MonoBehaviour
{
    /// <summary>
    /// This is an index into AmmoInventory.ammo, where 0 is Pistol and 1 is Rifle.
    /// </summary>
    public int ammoType;
    public int ammoAmount;
    private AmmoInventory ammoInventory;

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Check if it's the player and get the gameObject where is the controller.
        if(col.transform.tag == "Player")
        {
            // This needs AmmoInventory.Start to have already renamed its object.
            ammoInventory = GameObject.Find("Ammunition").GetComponent<AmmoInventory>();
            ammoInventory.AmmoIncrease(ammoType, ammoAmount);
            // Destroying the item makes the pickup apply once.
            Destroy(gameObject);
        }
    }
}
