/*
 * Covers the title screen's scene loading, the language switch for dialogue zones, cursor hiding,
 * the contact logger and the colour blend preset. Title builds a PressAnyKey that loads "Level 1".
 * The active scene's name stays null until a load happens. Lines builds each zone inactive, so
 * Multilanguage and the zone are both set up before either starts.
 */
using MoreMountains.CorgiEngine;
using SpriteColorFX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PresentationTests
{
    static PressAnyKey Title(bool pressOn = false, bool direct = false)
    {
        var title = Scene.Make("Title").AddComponent<PressAnyKey>();
        (title.pressOn, title.direct, title.LevelName) = (pressOn, direct, "Level 1");
        return title;
    }

    [Fact]
    public void PressAnyKeyLoadsOnAKey()
    {
        PlayerLoop.Reset();
        Title(true);
        PlayerLoop.Run(5);
        // In press mode, five seconds without input load nothing.
        Assert.Null(SceneManager.GetActiveScene().name);
        Input.Press("space");
        PlayerLoop.Step();
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PressAnyKeyWithoutPressModeClearsPrefsAndLoadsInTime()
    {
        foreach (bool direct in new[] { true, false })
        {
            PlayerLoop.Reset();
            GUIManager gui = Scene.Make("UICamera").AddComponent<GUIManager>();
            PlayerPrefs.SetInt("checka", 2);
            // Without press mode, both direct values fade the GUI, clear "checka" and load the
            // level between 2.9 and 3.1 seconds.
            Title(false, direct).fadeOn = true;
            PlayerLoop.Run(2.9f);
            Assert.True(gui.FaderState);
            Assert.Equal(0, PlayerPrefs.GetInt("checka"));
            Assert.Null(SceneManager.GetActiveScene().name);
            PlayerLoop.Run(0.2f);
            Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        }
        PlayerLoop.Reset();
        PressAnyKey here = Title();
        here.pressHere = true;
        PlayerLoop.Run(5);
        // With pressHere set, nothing loads until ButtonPressHere is called, and that call loads
        // at once.
        here.ButtonPressHere();
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
    }

    static string[] Lines<T>(string[] lines = null) where T : Component
    {
        GameObject o = Scene.Make("Zone");
        o.SetActive(false);
        var language = o.AddComponent<Multilanguage>();
        (language.lOne, language.lTwo) = (new[] { "Hola" }, new[] { "Hello" });
        T zone = o.AddComponent<T>();
        if (zone is DialogueZone dialogue)
            dialogue.Dialogue = lines;
        o.SetActive(true);
        PlayerLoop.Step();
        // Returns the Dialogue of whichever zone type the test built.
        return (zone as DialogueZone)?.Dialogue ?? (zone as DialogueZoneMoral).Dialogue;
    }

    [Fact]
    public void MultilanguageSetsTheZonesLinesByLanguage()
    {
        PlayerLoop.Reset();
        // lTwo is chosen here, replacing the zone's own lines.
        Assert.Equal(new[] { "Hello" }, Lines<DialogueZone>(new[] { "..." }));
        Scene.Make("Options").AddComponent<Multilanguage>().SetLanguage(1);
        Assert.Equal(new[] { "Hola" }, Lines<DialogueZone>());
        Assert.Equal(new[] { "Hola" }, Lines<DialogueZoneMoral>());
        Multilanguage.language = 3;
        // Language 3 leaves the zone's own lines as they were.
        Assert.Equal(new[] { "..." }, Lines<DialogueZone>(new[] { "..." }));
        // language is static and outlives the test, so the test sets it back at the end.
        Multilanguage.language = 2;
    }

    [Fact]
    public void CursorHidesAfterHundredStillFramesAndShowsOnMove()
    {
        PlayerLoop.Reset();
        Scene.Make("Cursor").AddComponent<CursorVisible>();
        for (int i = 0; i < 100; i++)
            PlayerLoop.Step();
        // 100 still steps keep the cursor visible. The 101st step hides it.
        Assert.True(Cursor.visible);
        PlayerLoop.Step();
        Assert.False(Cursor.visible);
        Input.mousePosition = new Vector3(3, 4);
        PlayerLoop.Step();
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void DebugColLogsWhatItStaysInContactWith()
    {
        PlayerLoop.Reset();
        // Both boxes are 1 unit wide and 0.5 apart, so they overlap as solid colliders.
        Scene.Box<DebugCol>("Probe", 0, 0, false);
        Scene.Box<BoxCollider2D>("Wall", 0.5f, 0, false);
        var log = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        PlayerLoop.Run(0.06f);
        System.Console.SetOut(console);
        // The logged names, trimmed and with empty lines dropped, must be "Wall" twice over the
        // 0.06 seconds.
        Assert.Equal(new[] { "Wall", "Wall" }, log.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries));
    }

    [Fact]
    public void ColorBlendPresetsFurnsOnly()
    {
        PlayerLoop.Reset();
        foreach (bool furns in new[] { true, false })
        {
            GameObject o = Scene.Make("Sofa");
            o.SetActive(false);
            o.AddComponent<ColorBlendEdition>().furns = furns;
            o.SetActive(true);
            SpriteColorBlend blend = o.GetComponent<SpriteColorBlend>();
            // With furns true the blend gets BumpLit, shininess 0.25 and Solid. With furns false
            // it keeps default values, but the blend component must still be present.
            Assert.Equal(furns ? (LightMode.BumpLit, 0.25f, SpriteColorHelper.PixelOp.Solid) : default, (blend.LightMode, blend.shininess, blend.pixelOp));
        }
    }
}
