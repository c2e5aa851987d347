/*
 * Builds the objects the tests place: named, tagged and layered objects, trigger or solid boxes,
 * short clips, and a player with controller, animator, melee and shoot abilities. PlayerScene adds
 * managers, the ammunition and stimpak inventories with their texts and panels, a CurrentItem
 * renderer and six weapon slots. It then runs one loop step before a test acts. EnemyScene extends
 * it with a camera, a counted bullet template and builders for enemies, platforms and hide spots.
 * Counted records every copy of an object it sits on, which is how tests count spawned pieces.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Every test plays the one scene of the Unity stand-in, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds objects as a scene would hold them.</summary>
static class Scene
{
    public static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged", string layer = "Default")
    {
        // The layer is looked up by name, so "Player", "Platforms", "Enemies" and the projectile
        // layers must exist as layers.
        var o = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        o.transform.position = new Vector3(x, y);
        return o;
    }

    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        GameObject child = Make(name, x, y);
        // SetParent keeps the world position by default, so x and y remain world coordinates.
        child.transform.SetParent(parent.transform);
        return child;
    }

    public static T Box<T>(string name, float x, float y, bool trigger = true) where T : Component
    {
        GameObject o = Make(name, x, y);
        o.AddComponent<BoxCollider2D>().isTrigger = trigger;
        // When T is BoxCollider2D, the collider just added is returned rather than a second one
        // being added.
        return o.GetComponent<T>() ?? o.AddComponent<T>();
    }

    /// <summary>
    /// Makes a mono clip at 100 samples per second, with seconds * 100 samples. For example, 0.5
    /// seconds gives 50 samples.
    /// </summary>
    public static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 100), 1, 100, false);

    /// <summary>
    /// Looks for an object named after the clip and returns false when there is none. If one
    /// exists, it is expected to carry an AudioSource.
    /// </summary>
    public static bool Playing(string clip) => GameObject.Find(clip)?.GetComponent<AudioSource>().isPlaying == true;

    /// <summary>The player (tag and layer "Player") with its controller, animator and character abilities.</summary>
    public static GameObject Player(float x = 0, float y = 0)
    {
        GameObject player = Make("Player", x, y, "Player", "Player");
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<CorgiController>();
        player.AddComponent<Animator>();
        player.AddComponent<CharacterMelee>();
        player.AddComponent<CharacterShoot>();
        return player;
    }
}

/// <summary>The player's core scene: managers, ammunition, stimpaks, current item, weapon slots 0 to 5.</summary>
class PlayerScene
{
    /// <summary>
    /// weapon is a child of the player and is handed to the WeaponController.
    /// </summary>
    public readonly GameObject player, ammoPanel, stimpakPanel, weapon;
    public readonly CharacterBehavior character;
    public readonly WeaponController weapons;
    public readonly AmmoInventory ammo;
    public readonly StimpakInventory stimpaks;
    /// <summary>
    /// Indexed by slot number, 0 to 5.
    /// </summary>
    public readonly GameObject[] slots = new GameObject[6];

    public PlayerScene()
    {
        PlayerLoop.Reset();
        Scene.Make("GameManagers").AddComponent<GameManager>();
        GameObject ammunition = Scene.Make("Ammunition");
        ammo = ammunition.AddComponent<AmmoInventory>();
        ammo.ammoText = Scene.Make("Ammo Text").AddComponent<Text>();
        // The child order matters: the tests take child 1 as the pistol counter and child 2 as the
        // rifle counter.
        ammoPanel = Scene.Child(ammunition, "Panel");
        Scene.Child(ammunition, "Pistol Counter");
        Scene.Child(ammunition, "Rifle Counter");
        stimpaks = Scene.Make("Stimpaks").AddComponent<StimpakInventory>();
        stimpaks.amountText = Scene.Make("Stimpak Text").AddComponent<Text>();
        stimpaks.useSFX = Scene.Clip("Heal");
        // 30 is the heal the stimpak tests add to health.
        stimpaks.healthGive = 30;
        stimpakPanel = Scene.Child(stimpaks.gameObject, "Stimpak Panel");
        Scene.Make("CurrentItem").AddComponent<SpriteRenderer>();

        player = Scene.Player();
        character = player.GetComponent<CharacterBehavior>();
        weapons = player.AddComponent<WeaponController>();
        weapon = Scene.Child(player, "Weapon");
        weapon.AddComponent<Animator>();
        weapons.weapon = weapon;
        for (int i = 0; i < 6; i++)
        {
            slots[i] = Scene.Make("Slot " + i);
            slots[i].AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1);
            slots[i].AddComponent<Animator>();
            // Only slots 3 and 4 carry a Weapon. The other slots are melee or stimpak slots.
            if (i == 3 || i == 4)
                slots[i].AddComponent<Weapon>();
        }
        weapons.weaponSlot = slots;
        // One step runs so that every component has started before the constructor returns.
        PlayerLoop.Step();
    }

    public void Press(string button)
    {
        // The press is read by the single step that follows.
        Input.Press(button);
        PlayerLoop.Step();
    }

    public void ChangeTo(int slot)
    {
        // Makes at most six presses, one full round of slots. If the slot is never reached, the
        // loop stops there anyway.
        for (int n = 0; n < 6 && weapons.choosedWeapon != slot; n++)
            Press("ChangeWeapon");
    }
}

/// <summary>Counts the copies made of the object it is on, with where they were made.</summary>
class Counted : MonoBehaviour
{
    /// <summary>
    /// Static and shared by every Counted object. Tests clear it after building a template, because
    /// the template's own Awake adds an entry.
    /// </summary>
    public static readonly System.Collections.Generic.List<Vector3> made = new System.Collections.Generic.List<Vector3>();

    void Awake() => made.Add(transform.position);
}

/// <summary>The player's scene with the camera, and enemies, platforms and hide spots on demand.</summary>
class EnemyScene : PlayerScene
{
    public readonly CameraController camera;
    public readonly Projectile bullet;

    public EnemyScene()
    {
        camera = Scene.Make("Camera", 0, 0, "MainCamera").AddComponent<CameraController>();
        bullet = Scene.Make("Bullet", 50, 50).AddComponent<Projectile>();
        bullet.gameObject.AddComponent<Counted>();
        // Removes the bullet template's own entry, so only copies are counted.
        Counted.made.Clear();
    }

    public static GameObject Platform(float x, float y, float width = 1)
    {
        // Placed on the "Platforms" layer, which the monster's CollisionViewPlataforms mask
        // selects.
        GameObject platform = Scene.Make("Platform", x, y, "Untagged", "Platforms");
        platform.AddComponent<BoxCollider2D>().size = new Vector2(width, 1);
        return platform;
    }

    static GameObject Enemy(string name, float x, bool trigger)
    {
        GameObject enemy = Scene.Make(name, x, 0, "Enemy", "Enemies");
        enemy.AddComponent<BoxCollider2D>().isTrigger = trigger;
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<CorgiController>();
        enemy.AddComponent<Animator>();
        return enemy;
    }

    public SoldierAI Soldier(float x, bool shoots = false)
    {
        GameObject soldier = Enemy("Soldier", x, false);
        if (shoots)
        {
            var shooter = soldier.AddComponent<AIShootOnSight>();
            shooter.Projectile = bullet;
            shooter.shootFX = Scene.Clip("Shot");
        }
        return soldier.AddComponent<SoldierAI>();
    }

    public SupremeAI Monster(float x)
    {
        GameObject monster = Enemy("Monster", x, true);
        var claw = Scene.Child(monster, "Claw", x).AddComponent<BoxCollider2D>();
        Scene.Child(monster, "Eyes", x).AddComponent<Animator>();
        monster.AddComponent<Health>();
        var ai = monster.AddComponent<SupremeAI>();
        ai.monster = true;
        // Both masks are single bits built from the layer numbers.
        ai.characterToFind = 1 << LayerMask.NameToLayer("Player");
        ai.CollisionViewPlataforms = 1 << LayerMask.NameToLayer("Platforms");
        ai.Speed = 2;
        ai.MeleeAttackDuration = 1;
        ai.seeClip = new[] { Scene.Clip("Growl") };
        ai.meleeCollider = claw;
        // The claw is the melee collider and starts disabled.
        claw.enabled = false;
        // The patrol points lie 3 units either side of x.
        ai.pointA = Scene.Make("Point A", x - 3).transform;
        ai.pointB = Scene.Make("Point B", x + 3).transform;
        ai.patrolFixedDirection = true;
        return ai;
    }

    /// <summary>A spot 3 wide whose hider stands at x, its cover top a platform collider.</summary>
    public HideSpot Spot(float x, bool left = false)
    {
        GameObject o = Scene.Make("Hide Spot", x, 0);
        o.AddComponent<BoxCollider2D>().size = new Vector2(3, 2);
        o.GetComponent<BoxCollider2D>().isTrigger = true;
        // The cover sits half a unit to the right of the hider, or to the left when left is set.
        Scene.Child(o, "Cover", left ? x - 0.5f : x + 0.5f);
        var spot = o.AddComponent<HideSpot>();
        spot.spriteSignalUp = Scene.Child(o, "Arrow", x, 2);
        // The cover top collider sits one unit up, at x.
        spot.plataformCollider = Scene.Child(o, "Cover Top", x, 1).AddComponent<BoxCollider2D>();
        spot.Left = left;
        return spot;
    }
}
