using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds pistol and shotgun ammo counts and their UI texts.
/// </summary>
public partial class AmmoInventory : MonoBehaviour
{
    [Header ("Set the amount of each ammo in 30")]
    public int pistol;
    public int shotgun;

    public Text pistolText; //Text reference to change the amount each time gets another ammunition

    public Text shotgunText; //Text reference to change the amount each time gets another ammunition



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
