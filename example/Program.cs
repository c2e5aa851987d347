// The host's part of a level: builds in code the objects that a level scene holds for the
// player's core loop (blank placeholders for art), then plays it through PlayerLoop and Input.
using System;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;

GameObject Make(string name, float x = 0, Transform parent = null)
{
    var o = new GameObject(name);
    o.transform.position = new Vector3(x, 0);
    o.transform.SetParent(parent);
    return o;
}

Sprite blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 16);

Make("GameManagers").AddComponent<GameManager>();
GameObject mainCamera = Make("Main Camera");
mainCamera.tag = "MainCamera";
mainCamera.AddComponent<CameraController>();

var ammo = Make("Ammunition").AddComponent<AmmoInventory>();
ammo.ammoText = Make("Ammo Text").AddComponent<Text>();
foreach (string part in new[] { "Ammo Panel", "Pistol Counter", "Rifle Counter" })
    Make(part, 0, ammo.transform);

var stimpaks = Make("Stimpaks").AddComponent<StimpakInventory>();
stimpaks.amountText = Make("Stimpak Text").AddComponent<Text>();
stimpaks.amountText.text = "0";
stimpaks.useSFX = AudioClip.Create("Heal", 22050, 1, 44100, false);
stimpaks.healthGive = 30;
Make("Stimpak Panel", 0, stimpaks.transform);
Make("CurrentItem").AddComponent<SpriteRenderer>();

GameObject player = Make("Player");
player.tag = "Player";
player.layer = LayerMask.NameToLayer("Player");
player.AddComponent<BoxCollider2D>();
player.AddComponent<SpriteRenderer>();
var character = player.AddComponent<CharacterBehavior>();
player.AddComponent<CorgiController>();
player.AddComponent<Animator>();
var melee = player.AddComponent<CharacterMelee>();
var shoot = player.AddComponent<CharacterShoot>();
var weapons = player.AddComponent<WeaponController>();
weapons.weapon = Make("Weapon", 0, player.transform);
weapons.weapon.AddComponent<Animator>();
weapons.weaponSlot = new GameObject[6];
for (int i = 0; i < 6; i++)
{
    weapons.weaponSlot[i] = Make("Slot " + i, -20);
    weapons.weaponSlot[i].AddComponent<SpriteRenderer>().sprite = blank;
    weapons.weaponSlot[i].AddComponent<Animator>();
    if (i == 3 || i == 4)
        weapons.weaponSlot[i].AddComponent<Weapon>();
}

var bar = Make("Health Bar").AddComponent<HealthPixelBar>();
bar.healthSprites = new GameObject[11];
for (int i = 0; i < 11; i++)
    bar.healthSprites[i] = Make("Health " + i, 0, bar.transform);

var ammoPickup = Make("Ammo Pickup", 2).AddComponent<AmmoItem>();
ammoPickup.GetComponent<BoxCollider2D>().isTrigger = true;
ammoPickup.ammoType = 1;
ammoPickup.ammoAmount = 5;
Make("Stimpak Pickup", 4).AddComponent<StimpakItem>();

void Show(string what) =>
    Console.WriteLine($"{what,-28} ammo {ammo.ammo[0].name} {ammo.ammo[0].ammo}, {ammo.ammo[1].name} {ammo.ammo[1].ammo}"
        + $" | stimpaks {stimpaks.amountText.text} | slot {weapons.choosedWeapon} | health {character.Health}"
        + $" | bar sprite {Array.FindIndex(bar.healthSprites, s => s.activeSelf)}");

void Press(string button)
{
    Input.Press(button);
    PlayerLoop.Step();
}

PlayerLoop.Run(0.3f);
Show("The level starts:");
player.GetComponent<CorgiController>().SetHorizontalForce(5);
PlayerLoop.Run(0.3f);
Show("Walks over the ammo pickup:");
PlayerLoop.Run(0.5f);
player.GetComponent<CorgiController>().SetHorizontalForce(0);
Show("Walks over the stimpak:");
Press("ChangeWeapon");
Press("Attack");
Show($"Melee attack ({melee.isAttacking}):");
PlayerLoop.Run(0.5f);
Press("ChangeWeapon");
Press("Attack");
Show($"Shoots {shoot._weapon.name} ({shoot.isShooting}):");
character.Health -= 60;
PlayerLoop.Run(0.5f);
Show("Is hit by an enemy:");
Press("ChangeWeapon");
Press("ChangeWeapon");
Press("Attack");
PlayerLoop.Run(0.5f);
Show("Uses the stimpak:");
