/*
 * Drives a player box through the level's trigger zones and checks what each level script changes
 * in the scene. Level resets the loop and sets up a trigger-collider player far to the left,
 * beside a main camera. Visit teleports that player and runs 0.04 seconds of the loop, so a visit
 * to x -50 is how a test leaves a zone. Trigger builds a Triggers zone with default clips, a short
 * fall time and one child piece, and a lambda then switches on the behaviour under test. Later
 * tests cover entrances, view blockers, breakables, lights, quests, the dream checkpoint, ambience
 * and music.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Shared by the helpers and the tests. Level replaces it at the start of every test, so it
    /// always holds the current test's player.
    /// </summary>
    static GameObject player;

    static void Level()
    {
        PlayerLoop.Reset();
        // The player starts at x -50. This is well clear of every zone the tests place between 0
        // and 40, so nothing fires before the first Visit.
        player = Scene.Player(-50);
        // The player's own collider is a trigger, so it overlaps the zones rather than colliding
        // with them.
        player.GetComponent<BoxCollider2D>().isTrigger = true;
        // The zoom and rotation test finds this object by its name, "Camera", and reads its
        // CameraController.
        Scene.Make("Camera", 0, 0, "MainCamera").AddComponent<CameraController>();
    }

    static void Visit(float x)
    {
        // The position is set directly. The loop run that follows is what lets the zones react to
        // the new overlap.
        player.transform.position = new Vector3(x, 0);
        PlayerLoop.Run(0.04f);
    }

    /// <summary>
    /// Builds a 1-unit trigger zone centred at x, y 0. The creak and crash clips are set first and
    /// the configuring lambda runs last, so the lambda can override any default.
    /// </summary>
    static Triggers Trigger(float x, System.Action<Triggers> set)
    {
        Triggers trigger = Scene.Box<Triggers>("Trigger", x, 0);
        trigger.doorCreak = Scene.Clip("Creak");
        trigger.sounds = new[] { Scene.Clip("Crash") };
        trigger.fallenBuildingTime = 0.01f;
        // The child "Piece" sits at the zone's x. The door hides it, flip mirrors it, a punch
        // throws it and a building drops it. Tests reach it with GetChild(0).
        Scene.Child(trigger.gameObject, "Piece", x).AddComponent<BoxCollider2D>();
        set(trigger);
        return trigger;
    }

    [Fact]
    public void TriggersOnPlayerEntryButNotOnOthers()
    {
        Level();
        var music = Scene.Make("Music").AddComponent<AudioSource>();
        // Seven zones are stacked at x 0, each with one behaviour. A single entry by the player
        // then checks all of them together.
        Triggers animated = Trigger(0, t => { t.gameObject.AddComponent<Animator>(); t.parameterName = "Open"; t.state = true; });
        Triggers door = Trigger(0, t => t.door = true), touched = Trigger(0, t => t.touched = true);
        Triggers sprite = Trigger(0, t => { t.gameObject.AddComponent<SpriteRenderer>(); t.triggerSprite = true; });
        Triggers check = Trigger(0, t => { t.checkPoint = true; t.currentcheck = 2; });
        Triggers flip = Trigger(0, t => t.flipDummys = true);
        // ana is given the music source it will switch over to its anaTrack clip.
        Triggers ana = Trigger(0, t => { t.anaMusic = true; t.music = music; t.anaTrack = Scene.Clip("Ana"); });
        // Cleared first, so the later value 2 can only come from the check zone's currentcheck.
        PlayerPrefs.SetInt("checka", 0);
        // A solid non-player collider overlaps every zone. The step below must leave all of the
        // zones untouched by it.
        Scene.Box<BoxCollider2D>("Crate", 0, 0);
        PlayerLoop.Step();
        Assert.False(animated.GetComponent<Animator>().GetBool("Open") || sprite.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("checka"));

        Visit(0);
        Assert.True(animated.GetComponent<Animator>().GetBool("Open") && sprite.GetComponent<SpriteRenderer>().enabled);
        // On entry the door zone turns off its own collider and hides its child piece.
        Assert.False(door.GetComponent<BoxCollider2D>().enabled || door.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Scene.Playing("Creak"));
        // touched deactivates its whole object, and flip disables its own component once it has
        // acted.
        Assert.False(touched.gameObject.activeSelf || flip.enabled);
        // flip mirrors its child piece to an x scale of -1.
        Assert.Equal(-1f, flip.transform.GetChild(0).localScale.x);
        Assert.Equal(2, PlayerPrefs.GetInt("checka"));
        // ana puts its track on the music source, starts it and sets the ambient sky's red channel
        // to 1.
        Assert.True(music.clip == ana.anaTrack && music.isPlaying && RenderSettings.ambientSkyColor.r == 1);
        // Only the sprite zone is checked on leaving. It turns its renderer back off.
        Visit(-50);
        Assert.False(sprite.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void TriggersFollowThePlayersDistanceWhileInside()
    {
        Level();
        CameraController camera = GameObject.Find("Camera").GetComponent<CameraController>();
        Triggers zoom = Trigger(0, t => t.zoom = true), rotate = Trigger(0, t => t.zoomRotate = true);
        Triggers sound = Trigger(0, t => { t.soundDistance = true; t.gameObject.AddComponent<AudioSource>(); });
        // The 20 by 20 boxes reach to x ±10, so the player is still inside at 4 and at 9.8.
        foreach (Triggers t in new[] { zoom, rotate, sound })
            t.GetComponent<BoxCollider2D>().size = new Vector2(20, 20);
        Visit(4);
        // A further 0.2 seconds run before the followed values are read.
        PlayerLoop.Run(0.2f);
        Assert.Equal(7.43f, camera.MinimumZoom, 3);
        Assert.Equal(319f, camera.transform.rotation.eulerAngles.z, 2);
        // Both asserted volumes equal 1 - x / 10, where x is the player's position and 10 is the
        // half width. That gives 0.6 at x 4 and 0.02 at x 9.8.
        Assert.Equal(0.6f, sound.GetComponent<AudioSource>().volume, 3);
        Visit(9.8f);
        PlayerLoop.Run(0.2f);
        Assert.Equal(0.02f, sound.GetComponent<AudioSource>().volume, 3);

        Visit(-50);
        PlayerLoop.Run(0.2f);
        // After leaving, both zoom limits are 4.43 and the camera is unrotated, with w of 1. The
        // sound zone has fallen silent.
        Assert.Equal((4.43f, 4.43f), (camera.MinimumZoom, camera.MaximumZoom));
        Assert.Equal(1f, camera.transform.rotation.w);
        Assert.Equal(0f, sound.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void TriggersDropPunchAndFade()
    {
        Level();
        // The platform is 4 wide and centred at y -3, so its top is at -2.5. A 1-unit box resting
        // on it has its centre at -2, which is the value asserted below.
        EnemyScene.Platform(0, -3, 4);
        Triggers drop = Trigger(0, t => t.drops = true);
        // punchedSprite is the object the punch hides. The fist box added later sits on this zone
        // at x 20.
        Triggers punch = Trigger(20, t => { t.punched = true; t.punchedSprite = Scene.Make("Whole"); });
        Triggers fade = Trigger(40, t => { t.becameInvisible = true; t.gameObject.AddComponent<SpriteRenderer>(); });
        Visit(0);
        // The player visits only the drop and fade zones. The punch zone at 20 is set off by the
        // MeleeWeapon box, not by the player.
        Visit(40);
        Scene.Box<MeleeWeapon>("Fist", 20, 0);
        PlayerLoop.Run(1);
        Assert.Equal(-2f, drop.transform.position.y, 2);
        // While falling, the drop zone carries a Rigidbody2D.
        Assert.NotNull(drop.GetComponent<Rigidbody2D>());
        PlayerLoop.Run(2.1f);
        // After the further 2.1 seconds the Rigidbody2D is gone, and the zone's collider and
        // script are disabled.
        Assert.Null(drop.GetComponent<Rigidbody2D>());
        Assert.False(drop.GetComponent<BoxCollider2D>().enabled || drop.enabled);
        Assert.False(punch.punchedSprite.activeSelf);
        Transform piece = punch.transform.GetChild(0);
        // The punched piece is thrown left from x 20 with a negative x velocity. It is moved to
        // layer 0, the default layer.
        Assert.True(piece.position.x < 20 && piece.GetComponent<Rigidbody2D>().velocity.x < 0 && piece.gameObject.layer == 0);
        // The fade zone deactivates its object.
        Assert.False(fade.gameObject.activeSelf);
    }

    [Fact]
    public void BuildingFallsOnceAndDummyFallsFromStart()
    {
        Level();
        // Only the building zone at 0 is visited. The dummy at 20 never is, so any fall of its
        // piece must start on its own.
        Triggers building = Trigger(0, t => t.fallenBuilding = true), dummy = Trigger(20, t => t.fallenDummy = true);
        Visit(0);
        PlayerLoop.Run(1);
        Transform piece = building.transform.GetChild(0);
        // After the fall, the building's piece is below 0, its collider is disabled and its
        // Rigidbody2D has been removed.
        Assert.True(piece.position.y < 0 && !piece.GetComponent<BoxCollider2D>().enabled && piece.GetComponent<Rigidbody2D>() == null);
        // The dummy's piece already has a Rigidbody2D without any visit.
        Assert.NotNull(dummy.transform.GetChild(0).GetComponent<Rigidbody2D>());
        Assert.True(Scene.Playing("Crash"));
        // Leaving and entering again is expected to start no creak clip.
        Visit(-50);
        Visit(0);
        Assert.False(Scene.Playing("Creak"));
    }

    [Fact]
    public void EntrancesMoveThePlayerSidewaysOnEntryAndUpOncePerHalfSecond()
    {
        Level();
        // verticalCooldown is static, so its value outlives a test. It is cleared here first.
        Entrances.verticalCooldown = false;
        Entrances side = Scene.Box<Entrances>("Side Door", 0, 0), up = Scene.Box<Entrances>("Up Door", 20, 0);
        foreach (Entrances e in new[] { side, up })
        {
            e.spriteArrow = Scene.Make("Arrow");
            e.entranceSFX = Scene.Clip("Door");
        }
        side.currentEntrance = entraceType.right;
        up.currentEntrance = entraceType.up;
        // Entering the right-hand door moves the player sideways to x 0 + 0.5.
        side.distanceX = 0.5f;
        Visit(0);
        Assert.Equal(0.5f, player.transform.position.x);
        Assert.True(Scene.Playing("Door"));
        Visit(20);
        // The up door shows its arrow sprite while the player is inside it.
        Assert.True(up.spriteArrow.activeSelf);

        // Holding Vertical at 1 for one step lifts the player to (20, 5).
        Input.SetAxis("Vertical", 1);
        PlayerLoop.Step();
        Assert.Equal(new Vector3(20, 5), player.transform.position);
        // Teleported back in with the axis still held, the player gets no second lift during the
        // 0.04 seconds of Visit.
        Visit(20);
        Assert.Equal(0f, player.transform.position.y);
        // By the end of the half second the held axis has lifted the player to y 5 again.
        PlayerLoop.Run(0.5f);
        Input.SetAxis("Vertical", 0);
        PlayerLoop.Step();
        Assert.Equal(5f, player.transform.position.y);
        // At y 5 the player is above the 1-unit door box, so the arrow is hidden again.
        Assert.False(up.spriteArrow.activeSelf);
    }

    [Fact]
    public void BlockViewSpritesHideOrShowWhileThePlayerIsInside()
    {
        Level();
        // Both boxes overlap x 0. inverse flips whether a box's sprites show or hide while the
        // player is inside it.
        BlockViewSprite roof = Scene.Box<BlockViewSprite>("Roof", 0, 0), inside = Scene.Box<BlockViewSprite>("Inside", 0, 0);
        roof.sprites = Scene.Make("Roof Sprites");
        inside.sprites = Scene.Make("Inside Sprites");
        inside.inverse = true;
        Visit(0);
        Assert.True(!roof.sprites.activeSelf && inside.sprites.activeSelf);
        Visit(-50);
        Assert.True(roof.sprites.activeSelf && !inside.sprites.activeSelf);
    }

    [Fact]
    public void DestroyableBreaksAboutOneInFourOnlyOnPlayerProjectiles()
    {
        Level();
        // The debris template is kept high at y 90, away from the crates. Its Counted component
        // records each copy of it.
        GameObject piece = Scene.Make("Piece", 0, 90);
        piece.AddComponent<Rigidbody2D>();
        piece.AddComponent<Counted>();
        var targets = new Destroyable[80];
        for (int i = 0; i < 80; i++)
        {
            // Solid crates are placed 10 apart, and each one meets its own shot at the same x.
            targets[i] = Scene.Box<Destroyable>("Crate", i * 10, 0, false);
            targets[i].pieces = piece;
            targets[i].piecesAmount = 3;
            // The first 40 shots are on the PlayerProjectiles layer and the other 40 are on
            // EnemyProjectiles.
            Scene.Make("Shot", i * 10, 0, "Untagged", i < 40 ? "PlayerProjectiles" : "EnemyProjectiles").AddComponent<BoxCollider2D>().isTrigger = true;
        }
        // Removes the entry that the template's own Awake added, so only copies are counted.
        Counted.made.Clear();
        PlayerLoop.Step();
        // A destroyed crate compares equal to null, which is how the broken crates are counted.
        int broken = System.Array.FindAll(targets, t => t == null).Length;
        // About one in four of the 40 player hits would give about 10 breaks. The range 2 to 25
        // leaves room for chance.
        Assert.InRange(broken, 2, 25);
        // Every broken crate spawns piecesAmount copies, which is 3 here.
        Assert.Equal(broken * 3, Counted.made.Count);
        // No crate hit by an enemy projectile breaks.
        Assert.All(targets[40..], t => Assert.True(t != null));
    }

    [Fact]
    public void LightFlickersAndWidensByTheDistanceOfPlayersOnly()
    {
        Level();
        LightBlock plant = Scene.Make("Plant").AddComponent<LightBlock>();
        plant.plants = true;
        // The test never adds a Light. It reads the one present on Plant once LightBlock is there.
        Light light = plant.GetComponent<Light>();
        PlayerLoop.Step();
        // With no player near, the range is 2 and the intensity is 3.
        Assert.Equal((2f, 3f), (light.range, light.intensity));
        // The range narrows as the player closes in: it is 1.8 at x 0.9 and 1.5 at x 0.2.
        Visit(0.9f);
        Assert.Equal(1.8f, light.range, 3);
        Visit(0.2f);
        Assert.Equal(1.5f, light.range, 3);
        Visit(-50);
        // A crate at 0.9 leaves the range at 2, because only players count.
        Scene.Box<BoxCollider2D>("Crate", 0.9f, 0);
        // least tracks the lowest intensity seen so far. Once least has dropped below 1, after
        // records the highest intensity that follows without setting a new low. The asserts then
        // see a dip to about 0.7 and a return to about 3 within 700 steps.
        float least = 3, after = 0;
        for (int i = 0; i < 700; i++, PlayerLoop.Step())
            if (light.intensity < least)
                least = light.intensity;
            else if (least < 1)
                after = System.Math.Max(after, light.intensity);
        Assert.Equal(2f, light.range);
        Assert.InRange(least, 0.69f, 0.75f);
        Assert.InRange(after, 2.99f, 3.07f);
    }

    /// <summary>
    /// Makes one object per name with the given active state. Quest passes new string[stages] here,
    /// which gives null names.
    /// </summary>
    static GameObject[] Objects(bool active, params string[] names) => System.Array.ConvertAll(names, n =>
    {
        GameObject o = Scene.Make(n);
        o.SetActive(active);
        return o;
    });

    static QuestsPaths Quest(string name, int stages)
    {
        var quest = Scene.Make(name).AddComponent<QuestsPaths>();
        // A stage's origin starts active and its result starts inactive. Turning the origin off is
        // what finishes the stage.
        quest.QuestOrigin = Objects(true, new string[stages]);
        quest.QuestResult = Objects(false, new string[stages]);
        // The chained assignment leaves all three fields on one shared empty array until a test
        // replaces them.
        quest.Results = quest.destroys = quest.morals = new GameObject[0];
        return quest;
    }

    [Fact]
    public void QuestStagesEnableTheirResultsInOrderThenEnd()
    {
        Level();
        QuestsPaths quest = Quest("Quest", 2);
        GameObject[] results = quest.QuestResult;
        results[1].name = "Fetched";
        quest.Results = new[] { results[0], Objects(false, "Reward")[0] };
        quest.destroys = new[] { results[0], Objects(true, "Blocker")[0] };
        quest.morals = new[] { results[1], Objects(false, "Kind")[0], Objects(false, "Cruel")[0] };
        // The -1 stored under the name of results[1] goes with the asserts that expect morals[2],
        // "Cruel", to be on and morals[1], "Kind", to stay off.
        PlayerPrefs.SetInt("Fetched", -1);
        // Finishing stage 1 before stage 0 shows nothing, because stages run in order.
        quest.QuestOrigin[1].SetActive(false);
        PlayerLoop.Run(0.3f);
        Assert.False(results[1].activeSelf);

        // Finishing stage 0 shows result 0 and the Reward. Origin 1 is already off, so result 1
        // also shows within the same 0.3 seconds.
        quest.QuestOrigin[0].SetActive(false);
        PlayerLoop.Run(0.3f);
        Assert.True(results[0].activeSelf && quest.Results[1].activeSelf && results[1].activeSelf && quest.morals[2].activeSelf);
        // Objects listed in destroys are turned off.
        Assert.False(quest.destroys[1].activeSelf || quest.morals[1].activeSelf);
        // After the last stage the QuestsPaths component has been destroyed, so it compares equal
        // to null.
        Assert.True(quest == null);
    }

    [Fact]
    public void QuestTriggersGoOnceAllTriggersAreOff()
    {
        Level();
        var quest = Scene.Make("Triggers").AddComponent<QuestTriggers>();
        quest.triggers = Objects(true, "A", "B");
        quest.triggers[0].SetActive(false);
        // With one trigger still on, 1.1 seconds pass with no effect.
        PlayerLoop.Run(1.1f);
        Assert.True(quest.gameObject.activeSelf);
        quest.triggers[1].SetActive(false);
        // Within 1 second of the last trigger going off, the object deactivates itself.
        PlayerLoop.Run(1);
        Assert.False(quest.gameObject.activeSelf);
    }

    /// <summary>
    /// Each row gives the saved checkpoint, the player x it restores and the main quest stage that
    /// is current afterwards.
    /// </summary>
    [Theory]
    [InlineData(0, -50, 0)]
    [InlineData(1, 84, 2)]
    [InlineData(2, 152, 3)]
    public void DreamCheckPointRestoresTheSavedStage(int checka, float playerX, int stage)
    {
        Level();
        PlayerPrefs.SetInt("checka", checka);
        // The dog is the child "Dog" of a "Dogs" object tagged "Dog". It starts inactive, and its
        // child "Leash" must end up hidden.
        GameObject dog = Scene.Child(Scene.Make("Dogs", 0, 0, "Dog"), "Dog");
        Scene.Child(dog, "Leash");
        dog.SetActive(false);
        QuestsPaths quest = Quest("Main Quest", 4);
        // Named "Health (7)" and made fully transparent, so a restore can be seen turning its
        // alpha to 1.
        var health = Scene.Make("Health (7)").AddComponent<SpriteRenderer>();
        health.color = new Color(1, 1, 1, 0);
        Scene.Make("Save", 0, 0, "CheckPoint").AddComponent<DreamCheckPoint>();
        PlayerLoop.Step();
        // Checkpoints 1 and 2 also set the player to y -2. Checkpoint 0 leaves the player at (-50,
        // 0).
        Assert.Equal(new Vector3(playerX, checka > 0 ? -2 : 0), player.transform.position);
        Assert.Equal(checka > 0, dog.activeSelf && !dog.transform.GetChild(0).gameObject.activeSelf);
        // The dog is placed 2 units left of the player, at 82 and 150 for the two checkpoints.
        Assert.Equal(checka > 0 ? playerX - 2 : 0, dog.transform.position.x);
        Assert.Equal(checka > 0 ? 1 : 0, health.color.a);

        // After the restore, stage 0, 2 or 3 of the four is current, so clearing its origin shows
        // its result.
        quest.QuestOrigin[stage].SetActive(false);
        PlayerLoop.Run(1.1f);
        Assert.True(quest.QuestResult[stage].activeSelf);
    }

    [Fact]
    public void QuittingResetsTheCheckpoint()
    {
        Level();
        PlayerPrefs.SetInt("checka", 2);
        Scene.Make("Quit").AddComponent<Quittest>();
        // Quitting is expected to set the saved checkpoint back to 0.
        Application.Quit();
        Assert.Equal(0, PlayerPrefs.GetInt("checka"));
    }

    [Fact]
    public void DreamDarkensTheSkyThenPlaysTheBackgroundTrack()
    {
        Level();
        // The sky's red starts at 0.3, so the 0.15 asserted after just over a second is half of
        // it.
        RenderSettings.ambientSkyColor = new Color(0.3f, 0.3f, 0.3f);
        var ambience = Scene.Make("Ambience").AddComponent<AmbienceLight>();
        ambience.dream = true;
        ambience.backgroundTrack = Scene.Clip("Night", 60);
        ambience.music = Scene.Make("Music").AddComponent<AudioSource>();
        ambience.healthImage = Scene.Make("Health").AddComponent<SpriteRenderer>();
        ambience.healthImage.color = new Color(1, 1, 1, 0);
        PlayerLoop.Run(1.05f);
        Assert.Equal(0.15f, RenderSettings.ambientSkyColor.r, 3);
        // Compares the pair with a tolerance, passing when the summed absolute difference is under
        // 0.001.
        Assert.Equal((0.9f, 0.2f), (ambience.music.pitch, ambience.healthImage.color.a), (a, b) => System.Math.Abs(a.Item1 - b.Item1) + System.Math.Abs(a.Item2 - b.Item2) < 1e-3);

        PlayerLoop.Run(2);
        // Once the background track is playing, this sky value must hold for the next second, and
        // the pitch must stay at 1.
        float sky = RenderSettings.ambientSkyColor.r;
        Assert.True(ambience.music.isPlaying && ambience.music.clip == ambience.backgroundTrack);
        Assert.Equal((1f, 1f), (ambience.music.pitch, ambience.healthImage.color.a));
        PlayerLoop.Run(1);
        Assert.Equal((sky, 1f), (RenderSettings.ambientSkyColor.r, ambience.music.pitch));
    }

    [Fact]
    public void MusicNeverRepeatsATrackAndAnEmptyListPlaysNothing()
    {
        Level();
        var music = Scene.Make("Music").AddComponent<MusicManager>();
        music.musics = new[] { Scene.Clip("A", 0.5f), Scene.Clip("B", 0.5f), Scene.Clip("C", 0.5f) };
        Scene.Make("Silence").AddComponent<MusicManager>().musics = new AudioClip[0];
        // After the first half second, each further second must find a clip that is set and
        // differs from the one before.
        PlayerLoop.Run(0.5f);
        AudioClip last = null;
        for (int i = 0; i < 8; i++)
        {
            PlayerLoop.Run(1);
            AudioClip now = music.GetComponent<AudioSource>().clip;
            Assert.True(now != null && now != last);
            last = now;
        }
        // The manager with an empty list leaves its AudioSource without a clip.
        Assert.Null(GameObject.Find("Silence").GetComponent<AudioSource>().clip);
    }
}
