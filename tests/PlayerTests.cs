/*
 * Covers the player's inventories and weapon handling inside the scene that PlayerScene builds.
 * The tests cover ammo and stimpak pickups, the stimpak heal and its limits, the weapon slot
 * cycle, attacks by slot, the health bar, the weapon animator and footsteps. Slots change through
 * ChangeWeapon presses, with one loop step per press. Most asserts read numbers back from the Text
 * fields the inventories write.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void AmmoPickupTouchedByPlayerAddsAmmoAndGoes()
    {
        var scene = new PlayerScene();
        // The pickup is placed at 1.5 so that the player, pushed right at speed 5 for 0.3 seconds,
        // reaches it.
        AmmoItem pickup = Scene.Box<AmmoItem>("Ammo Pickup", 1.5f, 0);
        pickup.ammoType = 1;
        pickup.ammoAmount = 5;
        AmmoItem lying = Scene.Box<AmmoItem>("Ammo Lying", 20, 0);
        // A solid crate overlaps the far pickup. That pickup must survive, because only the player
        // collects.
        Scene.Box<BoxCollider2D>("Crate", 20, 0, false);
        scene.ammo.ChangeAmmo("Rifle");
        scene.player.GetComponent<CorgiController>().SetHorizontalForce(5);
        PlayerLoop.Run(0.3f);

        // Ammo index 1, the rifle's, reaches 15, so it held 10 before the 5 were added.
        Assert.Equal(15, scene.ammo.ammo[1].ammo);
        // A collected pickup is destroyed and compares equal to null.
        Assert.True(pickup == null);
        Assert.Equal("15", scene.ammo.ammoText.text);
        Assert.True(lying != null);
    }

    [Fact]
    public void ChangeAmmoPicksCurrentAndDecreaseTakesFromIt()
    {
        var scene = new PlayerScene();
        scene.ammo.ChangeAmmo("Rifle");
        scene.ammo.AmmoDecrease();
        scene.ammo.ChangeAmmo("Laser");
        // Both decreases come off index 1. After "Laser" the current ammo is still the rifle's, so
        // its 10 becomes 8 while index 0 keeps 10.
        scene.ammo.AmmoDecrease();
        PlayerLoop.Run(0.2f);

        Assert.Equal(8, scene.ammo.ammo[1].ammo);
        Assert.Equal(10, scene.ammo.ammo[0].ammo);
        Assert.Equal("8", scene.ammo.ammoText.text);
    }

    [Fact]
    public void PistolAndShotgunAmmoShowInTheirTexts()
    {
        PlayerLoop.Reset();
        Text pistolText = Scene.Make("Pistol Ammo Text").AddComponent<Text>();
        Text shotgunText = Scene.Make("Shotgun Ammo Text").AddComponent<Text>();
        var ammo = Scene.Make("Ammunition").AddComponent<AmmoInventory>();
        ammo.ammoText = Scene.Make("Ammo Text").AddComponent<Text>();
        GameObject box = Scene.Make("Pistol Box"), shells = Scene.Make("Shells");
        // One step runs before the adds, so the inventory has started first.
        PlayerLoop.Step();
        ammo.AddPistolAmmo(box);
        ammo.AddShotgunAmmo(shells);
        ammo.AddShotgunAmmo(Scene.Make("More Shells"));
        PlayerLoop.Step();

        // One pistol box shows "30" and two shell pickups show "60". The two Text objects are
        // never assigned to the inventory; only their names tie them to it.
        Assert.Equal(("30", "60"), (pistolText.text, shotgunText.text));
        // Each picked-up object is destroyed.
        Assert.True(box == null && shells == null);
    }

    [Fact]
    public void StimpakPickupTouchedByPlayerAddsOne()
    {
        var scene = new PlayerScene();
        // Both stimpaks are solid. The near one at 0.5 overlaps the player from the start.
        StimpakItem pickup = Scene.Box<StimpakItem>("Stimpak Pickup", 0.5f, 0, false);
        StimpakItem lying = Scene.Box<StimpakItem>("Stimpak Lying", 20, 0, false);
        Scene.Box<BoxCollider2D>("Crate", 20, 0, false);
        PlayerLoop.Run(0.1f);

        Assert.Equal("1", scene.stimpaks.amountText.text);
        Assert.True(pickup == null);
        Assert.True(lying != null);
    }

    [Fact]
    public void StimpakUseHealsThroughSlotFiveAndFreezesBriefly()
    {
        var scene = new PlayerScene();
        scene.stimpaks.AddStimpak(Scene.Make("Pickup"));
        scene.character.Health = 50;
        scene.character.CombatMove = true;
        // Health 50 plus a healthGive of 30 gives the 80 asserted below. Slot 5 is the stimpak
        // slot, so Attack uses a stimpak.
        scene.ChangeTo(5);
        Assert.True(scene.stimpakPanel.activeSelf);
        scene.Press("Attack");

        Assert.Equal(80, scene.character.Health);
        Assert.Equal("0", scene.stimpaks.amountText.text);
        Assert.True(Scene.Playing("Heal"));
        // A use starts a melee attack and stops movement.
        Assert.True(scene.character.BehaviorState.MeleeAttacking && scene.character.StopMove);
        PlayerLoop.Run(0.2f);
        // The attack flag clears within 0.2 seconds while movement stays stopped. Within the next
        // 0.3 seconds both StopMove and CombatMove are cleared.
        Assert.False(scene.character.BehaviorState.MeleeAttacking);
        Assert.True(scene.character.StopMove);
        PlayerLoop.Run(0.3f);
        Assert.False(scene.character.StopMove || scene.character.CombatMove);
    }

    [Fact]
    public void StimpakRefusedAtHighHealthWithNoneLeftAndWithinCooldown()
    {
        var scene = new PlayerScene();
        scene.stimpaks.AddStimpak(Scene.Make("One"));
        scene.stimpaks.AddStimpak(Scene.Make("Two"));
        scene.character.Health = 70;
        scene.stimpaks.UseStimpak();
        // At health 70 the use is refused, and both stimpaks remain.
        Assert.Equal((70, "2"), (scene.character.Health, scene.stimpaks.amountText.text));

        scene.character.Health = 10;
        scene.stimpaks.UseStimpak();
        scene.stimpaks.UseStimpak();
        // At health 10 the first use heals to 40. The second use, made at once, is refused.
        Assert.Equal((40, "1"), (scene.character.Health, scene.stimpaks.amountText.text));

        PlayerLoop.Run(0.6f);
        scene.character.Health = 10;
        scene.stimpaks.UseStimpak();
        PlayerLoop.Run(0.6f);
        scene.stimpaks.UseStimpak();
        // After 0.6 seconds a use at health 10 takes the last stimpak. The next use, another 0.6
        // seconds later, finds none, so health stays 40.
        Assert.Equal((40, "0"), (scene.character.Health, scene.stimpaks.amountText.text));
    }

    [Fact]
    public void WeaponSlotsCycleAndEquip()
    {
        var scene = new PlayerScene();
        // Children 1 and 2 of Ammunition are the pistol and rifle counters, in the order
        // PlayerScene adds them.
        GameObject ammoPanel = scene.ammoPanel, pistolCounter = scene.ammo.transform.GetChild(1).gameObject;
        GameObject rifleCounter = scene.ammo.transform.GetChild(2).gameObject;
        // Slot 1 is chosen at the start, and the weapon object is hidden.
        Assert.Equal(1, scene.weapons.choosedWeapon);
        Assert.False(scene.weapon.activeSelf);

        scene.Press("ChangeWeapon");
        scene.Press("ChangeWeapon");
        Assert.Equal(3, scene.weapons.choosedWeapon);
        Assert.True(scene.weapon.activeSelf && ammoPanel.activeSelf && pistolCounter.activeSelf && !rifleCounter.activeSelf);
        Weapon held = scene.player.GetComponent<CharacterShoot>()._weapon;
        // The held weapon is an instance of slot 3's object, hence the "(Clone)" in its name.
        Assert.Equal("Slot 3(Clone)", held.name);
        // CurrentItem shows the chosen slot's sprite.
        Assert.Same(scene.slots[3].GetComponent<SpriteRenderer>().sprite, GameObject.Find("CurrentItem").GetComponent<SpriteRenderer>().sprite);

        scene.Press("ChangeWeapon");
        Assert.True(rifleCounter.activeSelf && !pistolCounter.activeSelf);
        scene.Press("ChangeWeapon");
        // Slot 5 shows the stimpak panel, hides the ammo panel and holds no weapon.
        Assert.True(scene.stimpakPanel.activeSelf && !ammoPanel.activeSelf);
        Assert.True(scene.player.GetComponent<CharacterShoot>()._weapon == null);
        scene.Press("ChangeWeapon");
        // The next press wraps past slot 0 back to slot 1.
        Assert.Equal(1, scene.weapons.choosedWeapon);
        PlayerLoop.Step();
        // The weapon and the stimpak panel hide one step later.
        Assert.False(scene.weapon.activeSelf || scene.stimpakPanel.activeSelf);
    }

    [Fact]
    public void AttackMeleesOrShootsBySlotAndWaitsOnCanMoveAndActions()
    {
        var scene = new PlayerScene();
        CharacterMelee melee = scene.player.GetComponent<CharacterMelee>();
        CharacterShoot shoot = scene.player.GetComponent<CharacterShoot>();
        scene.Press("Attack");
        Assert.True(melee.isAttacking);
        int rolled = scene.weapons.choosedWeapon;
        scene.Press("ChangeWeapon");
        // The slot read after Attack must survive a ChangeWeapon press while the melee attack is
        // running.
        Assert.Equal(rolled, scene.weapons.choosedWeapon);

        PlayerLoop.Run(0.4f);
        scene.ChangeTo(4);
        scene.Press("Attack");
        Assert.True(shoot.isShooting);
        scene.Press("ChangeWeapon");
        // While the player is shooting, ChangeWeapon is ignored in the same way.
        Assert.Equal(4, scene.weapons.choosedWeapon);

        PlayerLoop.Run(0.4f);
        scene.player.GetComponent<Animator>().SetBool("Running", true);
        // With CanMove false, neither press has any effect, and the Running flag is cleared.
        GameObject.Find("GameManagers").GetComponent<GameManager>().CanMove = false;
        scene.Press("ChangeWeapon");
        scene.Press("Attack");
        Assert.Equal(4, scene.weapons.choosedWeapon);
        Assert.False(shoot.isShooting || scene.player.GetComponent<Animator>().GetBool("Running"));
    }

    [Fact]
    public void HealthBarShowsOneSpritePerTenHealth()
    {
        var scene = new PlayerScene();
        var bar = Scene.Make("Health Bar").AddComponent<HealthPixelBar>();
        bar.healthSprites = new GameObject[11];
        for (int i = 0; i < 11; i++)
            bar.healthSprites[i] = Scene.Child(bar.gameObject, "Health " + i);
        scene.character.Health = 45;
        PlayerLoop.Run(0.3f);
        // Health 45 shows only sprite 4, and 80 shows only sprite 8. That is health / 10, rounded
        // down.
        Assert.Equal(new[] { 4 }, System.Array.FindAll(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, i => bar.healthSprites[i].activeSelf));
        scene.character.Health = 80;
        PlayerLoop.Run(0.2f);
        Assert.Equal(new[] { 8 }, System.Array.FindAll(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, i => bar.healthSprites[i].activeSelf));
    }

    [Fact]
    public void WeaponAnimatorFollowsTheCharacter()
    {
        var scene = new PlayerScene();
        scene.ChangeTo(3);
        var follower = scene.weapon.AddComponent<WeaponAnimator>();
        Animator character = scene.player.GetComponent<Animator>();
        // The follower copies Speed, Running and Hide from the character's animator to the
        // weapon's animator.
        follower.character = character;
        character.SetFloat("Speed", 3);
        character.SetBool("Running", true);
        character.SetBool("Hide", true);
        PlayerLoop.Step();

        Animator weapon = scene.weapon.GetComponent<Animator>();
        Assert.Equal((3f, true, true), (weapon.GetFloat("Speed"), weapon.GetBool("Running"), weapon.GetBool("Hide")));
    }

    [Fact]
    public void FootstepsPlayOnlyAboveWalkingSpeed()
    {
        var scene = new PlayerScene();
        var steps = scene.player.AddComponent<AnimatorSFXs>();
        steps.footStepsSFX = new[] { Scene.Clip("Step A"), Scene.Clip("Step B") };
        PlayerLoop.Step();
        Animator animator = scene.player.GetComponent<Animator>();
        animator.SetFloat("Speed", 0.1f);
        // At speed 0.1, neither footstep call plays a clip.
        steps.FootStep();
        steps.FootStepAI();
        Assert.False(Scene.Playing("Step A") || Scene.Playing("Step B"));

        animator.SetFloat("Speed", 0.3f);
        steps.FootStep();
        // At speed 0.3, one of the two clips plays.
        Assert.True(Scene.Playing("Step A") || Scene.Playing("Step B"));
    }
}
