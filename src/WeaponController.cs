/*
 * Drives the player's weapon slots. Start finds the UI, the GameManager, the ammo and stimpak
 * objects, hands the stimpak the player and equips slot 1. Update cycles the slots on ChangeWeapon
 * and routes Attack by slot: slots below 3 melee, 3 and 4 shoot, 5 uses a stimpak. WeaponSettings
 * shows the chosen slot's sprite, animator controller and counters. It then rebinds both
 * animators.
 */
using UnityEngine;

using MoreMountains.CorgiEngine;

public class WeaponController : MonoBehaviour
{
    [Header ("Weapon Object")]
    public GameObject weapon;

    [Header ("Set the Weapon's Game Object")]
    public GameObject[] weaponSlot;

    /// <summary>
    /// Replaced in Start by children 1 and 2 of the Ammunition object when that object exists.
    /// </summary>
    public GameObject ammo1;
    public GameObject ammo2;

    bool changeButton;
    bool attackButton;

    /// <summary>
    /// Slot index into weaponSlot. 1 hides the weapon object, 2 is melee with it shown, 3 and 4
    /// shoot, and 5 uses stimpaks. An attack from slot 1 can leave it at 0.
    /// </summary>
    [HideInInspector]public int choosedWeapon;

    SpriteRenderer currentItemUI;

    Animator playerAnimator;
    CharacterMelee playerMelee;
    CharacterShoot playerShoot;

    StimpakInventory stimpak;
    AmmoInventory ammunition;

    GameManager gameManager; 

    void Start ()
    {
        // CurrentItem is optional, but without it the ChangeWeapon input is ignored.
        if (GameObject.Find ("CurrentItem") != null) {
            currentItemUI = GameObject.Find ("CurrentItem").GetComponent <SpriteRenderer> ();
        }

        // GameManagers, unlike the other lookups, is not null-checked, so it must exist in the
        // scene.
        gameManager = GameObject.Find ("GameManagers").GetComponent <GameManager> ();
        playerAnimator = this.GetComponent <Animator> ();
        playerMelee = this.GetComponent <CharacterMelee> ();
        playerShoot = this.GetComponent <CharacterShoot> ();

        if (GameObject.Find ("Ammunition") != null) {
            ammunition = GameObject.Find ("Ammunition").GetComponent <AmmoInventory> ();

            ammo1 = ammunition.transform.GetChild(1).gameObject;
            ammo2 = ammunition.transform.GetChild(2).gameObject;
        }

        if (GameObject.Find ("Stimpak") != null) {
            stimpak = GameObject.Find ("Stimpak").GetComponent <StimpakInventory> ();
            // This is where the stimpak inventory gets its player, so UseStimpak depends on this
            // Start having run.
            stimpak.player = playerMelee._characterBehavior;

        }

        choosedWeapon = 1;
        WeaponSettings ();
	}

	void Update ()
    {
        // While the game blocks movement, Running is forced off and all input is skipped.
        if (!gameManager.CanMove) {
            playerAnimator.SetBool ("Running", false);
            return;
        }
        

        attackButton = UnitySampleAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("Attack");
        changeButton = UnitySampleAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("ChangeWeapon");

        if (changeButton && currentItemUI != null) {
            // Switching is refused while a shot or melee attack is in progress.
            if (playerShoot.isShooting || playerMelee.isAttacking)
                return;
            
            // A melee attack can leave slot 0 chosen, which changes on to slot 2 as from slot 1.
            choosedWeapon = Mathf.Max (choosedWeapon, 1) + 1;

            // The cycle runs 2, 3, 4, 5 and then wraps to 1.
            if (choosedWeapon == 6)
                choosedWeapon = 1;
            playerAnimator.SetInteger ("Weapon", choosedWeapon);
            WeaponSettings ();
        }


        if (attackButton) {
            if (choosedWeapon < 2) {
                // Random.Range(0, 2) yields 0 or 1, choosing between two unarmed attack
                // animations. The chosen value stays in choosedWeapon.
                choosedWeapon = Random.Range (0, 2);
                playerAnimator.SetInteger ("Weapon", choosedWeapon);
            }
            //Melee
            if (choosedWeapon < 3) {
                // Slots 0, 1 and 2 all attack in melee.
                playerMelee.Melee ();
            }

            //Shot
            if (choosedWeapon == 3 || choosedWeapon == 4) {
                playerShoot.ShootOnce ();
            }

            if (choosedWeapon == 5) {
                stimpak.UseStimpak ();
            }
        }


	}

    /// <summary>
    /// Applies choosedWeapon to the weapon object, the UI and the shooting component. Each branch
    /// below tests a separate slot value.
    /// </summary>
    void WeaponSettings()
    {
        // For any slot above 1, this first hides every ammo and stimpak readout. The slot's own
        // branch below then turns its readout back on, and slot 2 leaves them all hidden.
        if (choosedWeapon > 1) {
            weapon.SetActive (true);
            currentItemUI.sprite = weaponSlot [choosedWeapon].GetComponent <SpriteRenderer> ().sprite;
            weapon.GetComponent <Animator> ().runtimeAnimatorController = weaponSlot [choosedWeapon].GetComponent <Animator> ().runtimeAnimatorController;

            // Child 0 of Ammunition and of Stimpak is the part shown only for the matching slots.
            ammunition.transform.GetChild (0).gameObject.transform.gameObject.SetActive (false);
            stimpak.transform.GetChild (0).gameObject.transform.gameObject.SetActive (false);
            ammo1.SetActive (false);
            ammo2.SetActive (false); 
        }

        if (choosedWeapon == 1) {
            weapon.SetActive (false);
            // Removes the equipped gun instance, so no firearm stays active when unarmed.
            if (playerShoot._weapon != null) {
                Destroy (playerShoot._weapon.gameObject);
            }

            // These UI steps run only when a CurrentItem renderer was found.
            if (currentItemUI != null) {
                currentItemUI.sprite = weaponSlot [choosedWeapon].GetComponent <SpriteRenderer> ().sprite;
                ammunition.transform.GetChild (0).gameObject.transform.gameObject.SetActive (false);
                stimpak.transform.GetChild (0).gameObject.transform.gameObject.SetActive (false);
                ammo1.SetActive (false);
                ammo2.SetActive (false); 

            }

        }

        if (choosedWeapon == 2) {

        }

        if (choosedWeapon == 3)
        {
            // Equips the Weapon component taken from this slot's object. Slot 3 reveals ammo1 and
            // slot 4 reveals ammo2.
            playerShoot.ChangeWeapon (weaponSlot [choosedWeapon].GetComponent <Weapon> ());
            ammunition.transform.GetChild (0).gameObject.transform.gameObject.SetActive (true);
            ammo1.SetActive (true);
        }

        if (choosedWeapon == 4) {
            playerShoot.ChangeWeapon (weaponSlot [choosedWeapon].GetComponent <Weapon> ());
            ammunition.transform.GetChild (0).gameObject.transform.gameObject.SetActive (true);
            ammo2.SetActive (true);
        }

        if (choosedWeapon == 5) {
            stimpak.transform.GetChild (0).gameObject.transform.gameObject.SetActive (true);
            // The stimpak slot also removes any equipped gun, so attacking here cannot fire.
            if (playerShoot._weapon != null) {
                Destroy (playerShoot._weapon.gameObject);
            }
        }

        bool hideAnim = false;

        // Hide is read before Rebind, because Rebind resets animator parameters. It is set again
        // afterwards.
        if (playerAnimator.GetBool ("Hide")) {
            hideAnim = true;
        }

        weapon.GetComponent <Animator> ().Rebind ();
        playerAnimator.Rebind ();
        // Weapon is written after the rebind so that the reset does not clear it.
        playerAnimator.SetInteger ("Weapon", choosedWeapon);

        playerMelee._characterBehavior.CombatMove = false;

        if (hideAnim) {
            playerAnimator.SetBool ("Hide", true);
        }
    }
}
