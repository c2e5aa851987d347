/*
 * Scenario tests for the soldier, monster, ghost and boss behaviours and for hide spots. Each test
 * builds a new EnemyScene, places actors at x positions, advances the static PlayerLoop with Step
 * (one 0.02 s frame) or Run (0.02 s frames until the time has passed), then checks positions,
 * localScale.x facing, flags and Animator bools. Input is set between frames, and shots and boss
 * dummies are counted through the static Counted.made list. The loop, input and that list are
 * static and shared by all tests, and xUnit runs the tests of one class one after another.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    [Fact]
    public void SoldierWalksTurnsAtWallAndRespawns()
    {
        var scene = new EnemyScene();
        SoldierAI soldier = scene.Soldier(10);
        soldier.Speed = 2;
        // Run(0.5) is 25 frames. At speed 2 the soldier should cover about 2 × 0.5 = 1 unit from x
        // 10, and the lower bound leaves about two and a half frames of slack.
        PlayerLoop.Run(0.5f);
        Assert.InRange(soldier.transform.position.x, 10.9f, 11.01f);

        // The wall flag is set for exactly one frame and then cleared, so only that frame sees a
        // wall.
        soldier.GetComponent<CorgiController>().State.IsCollidingRight = true;
        PlayerLoop.Step();
        soldier.GetComponent<CorgiController>().State.IsCollidingRight = false;
        PlayerLoop.Run(0.5f);
        // After the turn, 25 more frames at speed 2 take it about 1 unit back, from near 11 to
        // near 10.
        Assert.Equal(-1f, soldier.transform.localScale.x);
        Assert.InRange(soldier.transform.position.x, 10, 10.2f);

        // The respawn handler is called while the object is inactive and must reactivate it and
        // restore the starting x of 10 and a facing of 1.
        soldier.gameObject.SetActive(false);
        soldier.onPlayerRespawnInThisCheckpoint(null, scene.character);
        Assert.True(soldier.gameObject.activeSelf);
        Assert.Equal((10f, 1f), (soldier.transform.position.x, soldier.transform.localScale.x));
    }

    [Fact]
    public void SoldierSeesThePlayerAheadOrBehindButNotThroughPlatforms()
    {
        var scene = new EnemyScene();
        SoldierAI blocked = scene.Soldier(-6), behind = scene.Soldier(6);
        // The platform at x -3 is meant to block the soldier at -6. The one at 6 has an open view,
        // and a single frame must be enough for it to detect the player, run and reach speed 6
        // while its scale stays 1.
        GameObject platform = EnemyScene.Platform(-3, 0);
        blocked.playerDetection = behind.playerDetection = 10;
        PlayerLoop.Step();
        Assert.False(blocked.isDetected);
        Assert.True(behind.isDetected && behind.GetComponent<Animator>().GetBool("Running"));
        Assert.Equal((6f, 1f), (behind.Speed, behind.transform.localScale.x));

        // Moving the platform to x 3 opens the first soldier's view, and two frames (0.04 s) let
        // it detect and turn.
        platform.transform.position = new Vector3(3, 0);
        PlayerLoop.Run(0.04f);
        Assert.True(blocked.isDetected);
        Assert.Equal(-1f, blocked.transform.localScale.x);
    }

    [Fact]
    public void SoldierTurnsAtLedgeAndTouchingThePlayerClearsWall()
    {
        var scene = new EnemyScene();
        EnemyScene.Platform(8, -1, 6);
        SoldierAI soldier = scene.Soldier(10), guard = scene.Soldier(0.9f);
        soldier.Speed = 2;
        soldier.AvoidFalling = true;
        guard.isWall = true;
        // 50 frames at speed 2 from x 10 with AvoidFalling must end turned and still between 8.5
        // and 10.6. The guard at 0.9 starts with isWall set, and touching the player must clear
        // it.
        PlayerLoop.Run(1);

        Assert.Equal(-1f, soldier.transform.localScale.x);
        Assert.InRange(soldier.transform.position.x, 8.5f, 10.6f);
        Assert.False(guard.isWall);
    }

    [Fact]
    public void SoldierShootsThePlayerInLineOncePerFireRate()
    {
        var scene = new EnemyScene();
        SoldierAI soldier = scene.Soldier(-5, true);
        soldier.transform.localScale = new Vector3(-1, 1, 1);
        EnemyScene.Platform(3, 0);
        PlayerLoop.Step();

        Projectile shot = GameObject.Find("Bullet(Clone)").GetComponent<Projectile>();
        // A positive x means the bullet heads toward increasing x, and the y/x ratio bound keeps
        // it nearly level.
        Assert.True(shot.Direction.x > 0 && System.Math.Abs(shot.Direction.y / shot.Direction.x) <= 0.0875f);
        Assert.True(soldier.isFiring && soldier.Speed == 0 && soldier.GetComponent<Animator>().GetBool("Attack") && Scene.Playing("Shot"));
        // No second shot comes within 25 more frames, but one more must come within 30 after that,
        // so the second shot falls between 0.52 s and 1.12 s after the first frame.
        PlayerLoop.Run(0.5f);
        Assert.Equal(6f, soldier.Speed);
        Assert.False(soldier.isFiring);
        Assert.Single(Counted.made);
        PlayerLoop.Run(0.6f);
        Assert.Equal(2, Counted.made.Count);
    }

    [Fact]
    public void SoldierDoesNotShootThroughPlatformOrWhileHidden()
    {
        var scene = new EnemyScene();
        scene.Soldier(-5, true).transform.localScale = new Vector3(-1, 1, 1);
        // The platform at x -2.5 is in the first soldier's line of fire and the second soldier is
        // hidden, so 50 frames must pass with no shot from either.
        EnemyScene.Platform(-2.5f, 0);
        scene.Soldier(5, true).isHide = true;
        PlayerLoop.Run(1);
        Assert.Empty(Counted.made);
    }

    [Fact]
    public void MonsterGoesToThePlayerAndAttacks()
    {
        var scene = new EnemyScene();
        SupremeAI monster = scene.Monster(5);
        // The loop is capped at 200 frames (4 s), so a monster that never attacks fails the
        // position check instead of looping forever.
        for (int i = 0; i < 200 && !monster.GetComponent<Animator>().GetBool("Attack"); i++)
            PlayerLoop.Step();
        Assert.InRange(monster.transform.position.x, 1.4f, 1.6f);
        // Once the attack starts, the melee collider must be on at 0.6 s and off by 1.1 s, and
        // speed must be 0 by 2.9 s.
        PlayerLoop.Run(0.6f);
        Assert.True(monster.meleeCollider.enabled && Scene.Playing("Growl"));
        PlayerLoop.Run(0.5f);
        Assert.False(monster.meleeCollider.enabled);
        PlayerLoop.Run(1.8f);
        Assert.Equal(0f, monster.Speed);
    }

    [Fact]
    public void MonsterStalksThenPatrolsAndTurnsAtWalls()
    {
        var scene = new EnemyScene();
        SupremeAI monster = scene.Monster(5);
        PlayerLoop.Step();
        // With the player moved to y 50 after one frame, the monster must still be following at
        // 3.5 s and end between x -2.5 and -1.5. It must stop following within one more second and
        // then walk toward increasing x.
        scene.player.transform.position = new Vector3(0, 50);
        PlayerLoop.Run(3.5f);
        Assert.True(monster.followPlayer);
        Assert.InRange(monster.transform.position.x, -2.5f, -1.5f);
        PlayerLoop.Run(1);
        Assert.False(monster.followPlayer);
        float x = monster.transform.position.x;
        PlayerLoop.Run(1);
        Assert.True(monster.transform.position.x > x);

        monster.GetComponent<CorgiController>().State.IsCollidingRight = true;
        PlayerLoop.Step();
        Assert.True(monster.isWall);
    }

    [Fact]
    public void MonsterBlockedViewCanMoveFleeAndRunFromGuns()
    {
        var scene = new EnemyScene();
        scene.ChangeTo(3);
        SupremeAI blind = scene.Monster(5), seer = scene.Monster(-4.5f), weak = scene.Monster(5), wary = scene.Monster(-3);
        blind.blockView = seer.blockView = true;
        seer.ViewDistance = 5;
        EnemyScene.Platform(2, 0);
        EnemyScene.Platform(-7, 0);
        weak.fleeLowHealth = true;
        weak.lowHealthAmount = 20;
        wary.runFromGuns = wary.canHide = true;
        GameManager manager = GameObject.Find("GameManagers").GetComponent<GameManager>();
        // With CanMove false for 25 frames, the weak monster must stay at x 5.
        manager.CanMove = false;
        PlayerLoop.Run(0.5f);
        Assert.Equal(5f, weak.transform.position.x);

        manager.CanMove = true;
        // One frame after movement is allowed, seer follows. A second later blind does not, weak
        // is past x 6, and wary is below x -4 and heading to hide; after 4 more seconds both
        // escape flags are off.
        PlayerLoop.Step();
        Assert.True(seer.followPlayer);
        PlayerLoop.Run(1);
        Assert.False(blind.followPlayer);
        Assert.True(weak.transform.position.x > 6 && wary.transform.position.x < -4 && wary.goHide);
        PlayerLoop.Run(4);
        Assert.False(weak.fleeLowHealth || wary.runFromGuns);
    }

    [Fact]
    public void GhostStopsInStopZonesAndShutsDownAtTheEnd()
    {
        var scene = new EnemyScene();
        SupremeAI ghost = scene.Monster(20);
        ghost.fleeLowHealth = ghost.ghost = true;
        ghost.gameObject.AddComponent<GiveDamageToPlayer>();
        ghost.gameObject.AddComponent<AudioSource>();
        scene.player.transform.position = new Vector3(12, 0);
        PlayerLoop.Step();
        // A stop zone at the ghost's x after the first frame must stop it within one more frame
        // and make its box solid, not a trigger.
        BoxCollider2D zone = Scene.Box<BoxCollider2D>("IsStopCollider", 20, 0);
        PlayerLoop.Step();
        Assert.True(ghost.isStop);
        Assert.False(ghost.GetComponent<BoxCollider2D>().isTrigger);

        // With the zone moved away, the ghost must resume within 2.1 s and its box must become a
        // trigger again.
        zone.transform.position = new Vector3(40, 0);
        PlayerLoop.Run(2.1f);
        Assert.True(!ghost.isStop && ghost.GetComponent<BoxCollider2D>().isTrigger);

        // In one frame, an IsStopEnd box must disable the ghost, its damage component and its
        // controller and mute its audio. Two seconds later fleeLowHealth is off.
        Scene.Box<BoxCollider2D>("IsStopEnd", 20, 0);
        PlayerLoop.Step();
        Assert.False(ghost.enabled || ghost.GetComponent<GiveDamageToPlayer>().enabled || ghost.GetComponent<CorgiController>().enabled);
        Assert.Equal(0f, ghost.GetComponent<AudioSource>().volume);
        PlayerLoop.Run(2);
        Assert.False(ghost.fleeLowHealth);
    }

    [Fact]
    public void PlayerHidesAndComesOutButNotWhileShooting()
    {
        var scene = new EnemyScene();
        HideSpot spot = scene.Spot(0);
        // An axis value stays until it is set again, so each one is reset by hand. Vertical 0.5
        // for two frames shows the up signal but must not hide the player.
        Input.SetAxis("Vertical", 0.5f);
        PlayerLoop.Run(0.04f);
        Assert.True(spot.spriteSignalUp.activeSelf);
        Assert.False(spot.hide);
        scene.ChangeTo(3);
        scene.Press("Attack");
        Input.SetAxis("Vertical", 1);
        PlayerLoop.Step();
        Assert.False(spot.hide);

        // After 15 frames with the axis at 1, the player is hidden, the spot's platform collider
        // is on, shooting and melee are off, and the camera offset is (-5, 1, 0).
        PlayerLoop.Run(0.3f);
        Input.SetAxis("Vertical", 0);
        Assert.True(spot.hide && spot.plataformCollider.enabled && scene.player.GetComponent<Animator>().GetBool("Hide"));
        Assert.False(scene.character.Permissions.ShootEnabled || scene.character.Permissions.MeleeAttackEnabled);
        Assert.Equal(new Vector3(-5, 1, 0), scene.camera.CameraOffset);

        // Pushing up for one frame leaves the spot, restores both permissions and faces the player
        // at -1, and three seconds later the offset is (2, 1, 0).
        PlayerLoop.Run(0.5f);
        Input.SetAxis("Vertical", 1);
        PlayerLoop.Step();
        Input.SetAxis("Vertical", 0);
        Assert.False(spot.hide || scene.player.GetComponent<Animator>().GetBool("Hide"));
        Assert.True(scene.character.Permissions.ShootEnabled && scene.character.Permissions.MeleeAttackEnabled);
        Assert.Equal(-1f, scene.player.transform.localScale.x);
        PlayerLoop.Run(3);
        Assert.Equal(new Vector3(2, 1, 0), scene.camera.CameraOffset);
    }

    [Fact]
    public void SoldierTakesFreeSpotFiresFromItAndIsForcedOut()
    {
        var scene = new EnemyScene();
        HideSpot spot = scene.Spot(4), other = scene.Spot(12);
        SoldierAI soldier = scene.Soldier(4.5f, true);
        soldier.transform.localScale = new Vector3(-1, 1, 1);
        SupremeAI monster = scene.Monster(12);
        soldier.isDetected = monster.goHide = true;
        // Within 95 frames, the soldier must take the spot at x 4 and sit there at speed 0 without
        // firing, and the monster must take the spot at 12. Within 2.4 s more, the soldier fires
        // once.
        PlayerLoop.Run(1.9f);
        Assert.True(soldier.isHide && spot.hide && other.hide && monster.isHide && soldier.Speed == 0);
        Assert.Equal(4f, soldier.transform.position.x);
        Assert.Empty(Counted.made);

        PlayerLoop.Run(2.4f);
        Assert.Single(Counted.made);
        Assert.True(soldier.isHide && spot.hide);
        // The player at x 2.5 forces the soldier out at speed 6 in one frame and is recorded by
        // the spot; x 10.5 does the same for the monster.
        scene.player.transform.position = new Vector3(2.5f, 0);
        PlayerLoop.Step();
        Assert.False(soldier.isHide || spot.hide || soldier.Speed != 6);
        Assert.Same(scene.player, spot.tempPlayer);
        scene.player.transform.position = new Vector3(10.5f, 0);
        PlayerLoop.Step();
        Assert.False(monster.isHide || monster.goHide || other.hide);
    }

    [Fact]
    public void SoldierLeavesForGoodWhenThePlayerIsAbove()
    {
        var scene = new EnemyScene();
        HideSpot spot = scene.Spot(4);
        SoldierAI soldier = scene.Soldier(4.5f, true);
        soldier.isDetected = true;
        scene.player.transform.position = new Vector3(0, 3);
        // With the player above at y 3, 4.1 s must pass with no shot, and the soldier must end
        // neither hidden nor detecting, with the spot cleared.
        PlayerLoop.Run(4.1f);
        Assert.Empty(Counted.made);
        Assert.False(soldier.isHide || soldier.isDetected || spot.hide);
        Assert.Null(spot.tempPlayer);
    }

    [Fact]
    public void PlayerEnteringCancelsAHiddenMonstersShot()
    {
        var scene = new EnemyScene();
        HideSpot spot = scene.Spot(4);
        SupremeAI monster = scene.Monster(4.5f);
        // The shooting component is added disabled. The player entering at x 2.5 must get the
        // monster out and free the spot within 4 s.
        monster.gameObject.AddComponent<AIShootOnSight>().enabled = false;
        monster.goHide = true;
        PlayerLoop.Step();
        scene.player.transform.position = new Vector3(2.5f, 0);
        PlayerLoop.Run(4);
        Assert.False(spot.hide || monster.isHide);
    }

    [Fact]
    public void BossDropsDummiesTurnsTheCameraAndEnds()
    {
        var scene = new EnemyScene();
        var boss = Scene.Make("Boss", 0, 5).AddComponent<BossOne>();
        boss.pointA = Scene.Make("A").transform;
        boss.pointB = Scene.Make("B").transform;
        boss.dummyPrefab = Scene.Make("Dummy", 80, 80);
        boss.dummyPrefab.AddComponent<Counted>();
        boss.endDialogue = Scene.Make("End Dialogue");
        boss.endDialogue.SetActive(false);
        boss.endBattle = Scene.Make("Battle");
        boss.sound = new[] { Scene.Clip("Turn"), Scene.Clip("Drop") };
        // The list is emptied after setup so that the counts below start at zero.
        Counted.made.Clear();
        scene.player.transform.position = new Vector3(3, 0);

        // The timeline: one dummy by 1.6 s, dropped between x 1 and 5 at y 1.5, and five by 7.7 s.
        // By 8.7 s the camera has turned; there are 30 dummies by 46.7 s and still 30 at 51.7 s,
        // when the end dialogue is on and the battle object off.
        PlayerLoop.Run(1.6f);
        Assert.Single(Counted.made);
        Assert.InRange(Counted.made[0].x, 1, 5);
        Assert.Equal(1.5f, Counted.made[0].y);
        Assert.True(Scene.Playing("Drop"));
        PlayerLoop.Run(6.1f);
        Assert.Equal(5, Counted.made.Count);
        Assert.True(Scene.Playing("Turn"));
        PlayerLoop.Run(1);
        // A rotation's w is cos(angle/2), so |w| below 0.95 means a turn of more than about 36°,
        // and above 0.999 means within about 5° of no rotation.
        Assert.True(System.Math.Abs(scene.camera.transform.rotation.w) < 0.95f);

        PlayerLoop.Run(38);
        Assert.Equal(30, Counted.made.Count);
        PlayerLoop.Run(5);
        Assert.Equal(30, Counted.made.Count);
        Assert.True(boss.endDialogue.activeSelf);
        Assert.False(boss.endBattle.activeSelf);
        Assert.True(System.Math.Abs(scene.camera.transform.rotation.w) > 0.999f);
    }
}
