using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// AmmoList has the name and the amount of ammunition of the weapon.
public class AmmoList
{
    public string name;
    public int ammo;

    public AmmoList(string newName, int newAmmo)
    {
        name = newName;
        ammo = newAmmo;
    }
}

// AmmoInventory contains all the ammunition.
public partial class AmmoInventory : MonoBehaviour
{
    [Header("Set Text where is gonna be show the ammo")] public Text ammoText; 
    [HideInInspector] public int currentAmmo;

    /// <summary>
    /// The list order set in Start (0 Pistol, 1 Rifle) is what currentAmmo and AmmoItem.ammoType
    /// index.
    /// </summary>
    public List<AmmoList> ammo = new List<AmmoList>();

    private void Start()
    {
        // AmmoItem finds this object through GameObject.Find by this name.
        gameObject.name = "Ammunition";
        ammo.Add(new AmmoList("Pistol", 10));
        ammo.Add(new AmmoList("Rifle", 10));

        // The text refreshes every 0.2 s, so a change can show up to 0.2 s late.
        InvokeRepeating("InvokeAmmoRecount", 0.2f, 0.2f);

        // Texts are looked up by exact name; a missing object keeps any Inspector value.
        if (GameObject.Find ("Pistol Ammo Text") != null) {
            pistolText = GameObject.Find ("Pistol Ammo Text").GetComponent <Text> ();
        }

        if (GameObject.Find ("Shotgun Ammo Text") != null) {
            shotgunText = GameObject.Find ("Shotgun Ammo Text").GetComponent <Text> ();
        }
    }

    void InvokeAmmoRecount() 
    {
        ammoText.text = ammo[currentAmmo].ammo.ToString();
    }

    // Substract one of the ammo from the current gun magazine.
    public void AmmoDecrease()
    {
        ammo[currentAmmo].ammo--;
    }

    // Increase the ammo of the given type.
    public void AmmoIncrease(int type, int amount)
    {
        // The type must be a valid list index, or an ArgumentOutOfRangeException is thrown.
        ammo[type].ammo = ammo[type].ammo + amount;
    }

    // Check if the name is equal to list item name so it can change the ammo amount based on the weapon name.
    public void ChangeAmmo(string weaponName)
    {
        // With no matching name, currentAmmo stays unchanged. With duplicate names, the first
        // match wins.
        for (int i = 0; i < ammo.Count; ++i)
        {
            if (ammo[i].name == weaponName)
            {
                currentAmmo = i;
                break;
            }
        }
    }
}
