using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds pistol and shotgun ammo counts and their UI texts.
/// </summary>
public class AmmoInventory : MonoBehaviour
{
    [Header ("Set the amount of each ammo in 30")]
    public int pistol;
    public int shotgun;

    public Text pistolText; //Text reference to change the amount each time gets another ammunition

    public Text shotgunText; //Text reference to change the amount each time gets another ammunition



    void Start ()
    {
        // Texts are looked up by exact name; a missing object keeps any Inspector value.
        if (GameObject.Find ("Pistol Ammo Text") != null) {
            pistolText = GameObject.Find ("Pistol Ammo Text").GetComponent <Text> ();
        }

        if (GameObject.Find ("Shotgun Ammo Text") != null) {
            shotgunText = GameObject.Find ("Shotgun Ammo Text").GetComponent <Text> ();
        }

    }


    public void AddPistolAmmo(GameObject instigator)
    {
        // Each pickup adds a fixed 30 rounds, then destroys the pickup object.
        pistol = pistol + 30;

        pistolText.text = pistol.ToString ();

        GameObject.Destroy (instigator);

    }

    public void AddShotgunAmmo(GameObject instigator)
    {
        shotgun = shotgun + 30;

        shotgunText.text = shotgun.ToString ();

        GameObject.Destroy (instigator);

    }
}
