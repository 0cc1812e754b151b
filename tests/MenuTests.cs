/*
 * Plays the main menu through the host's text commands and checks what each button opens, which
 * objects are active, and what lands on disk or in PlayerPrefs. Tests that need the menu call
 * PastExpiry first, because the expiry screen blocks clicks to the panels behind it. Tests that
 * need world or level folders create them and then call Host.Start again, so the menu reads the
 * new folders when it rebuilds.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu and its panels.</summary>
public class MenuTests : Play
{
    [Fact]
    public void MainMenuOpensEachPanelAndBackOrEscapeReturns()
    {
        PastExpiry();
        // Each tuple gives a button, the panel it shows, and how that panel is left. The panel
        // must close either on Escape or on its own back button.
        foreach (var (button, panel, back) in new[] { ("Worlds", "WorldsUI", "Escape"), ("Levels", "LevelsPanel", "LevelsBack"),
            ("Tutorials", "TutorialsPanel", "Escape"), ("Extras", "ExtrasPanel", "ExtrasBack") })
        {
            Do("click " + button);
            Assert.True(Active(panel));
            Assert.False(Active("MainMenuUI"));
            if (back == "Escape") Press("Escape"); else Do("click " + back);
            Assert.False(Active(panel));
            Assert.True(Active("MainMenuUI"));
        }
        // Settings is only checked after a one-step wait. After Escape it must be gone from the
        // object list, not merely inactive.
        Do("click Settings", "wait 1");
        Assert.True(Active("SettingsMenu"));
        Press("Escape");
        Assert.DoesNotContain(Engine.Objects(), o => o.name == "SettingsMenu");
        Assert.True(Active("MainMenuUI"));
        Assert.False(Engine.quitRequested);
        // Escape on the bare main menu requests a quit. The flag is then cleared so that the Quit
        // button is tested on its own.
        Press("Escape");
        Assert.True(Engine.quitRequested);
        Engine.quitRequested = false;
        Do("click Quit");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void ExpiryScreenCoversTheMenuToday()
    {
        // PastExpiry is never called here, so the expiry screen stays up. The Worlds click must
        // not get through it, and Escape still quits.
        Assert.True(Active("PiracyScreen"));
        Do("click Worlds");
        Assert.False(Active("WorldsUI"));
        Press("Escape");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void MenuButtonPlaysItsClipAtPitchOne()
    {
        PastExpiry();
        var audio = Obj("ExtrasButton").GetComponent<PlayAudio>();
        // The pitch is set away from 1 first, so the assertion proves the button resets it.
        audio.source.pitch = 1.25f;
        Do("click Extras");
        Assert.Same(audio.Uiclip, audio.source.lastPlayed);
        Assert.Equal(1f, audio.source.lastPitch);
    }

    [Fact]
    public void WorldListShowsSixToAPageAndWraps()
    {
        PastExpiry();
        Do("click Worlds");
        // No world folders exist yet, so the pager reads 0/0.
        Assert.Equal("0/0", Text("PageText"));
        // With six worlds to a page, seven worlds make two pages: 6 shown on page 1 and 1 on page
        // 2.
        for (int i = 0; i < 7; i++) Directory.CreateDirectory(Saves + "world" + i);
        Host.Start();
        PastExpiry();
        Do("click Worlds");
        // A world counts as shown if an active object has its name or an active text shows it.
        bool Visible(int i) => Active("world" + i) || Engine.Objects().Any(o => o.activeInHierarchy && o.GetComponent<TMPro.TMP_Text>()?.text == "world" + i);
        int Shown() => Enumerable.Range(0, 7).Count(Visible);
        Assert.Equal("1/2", Text("PageText"));
        Assert.Equal(6, Shown());
        Do("click Up");
        Assert.Equal("2/2", Text("PageText"));
        Assert.Equal(1, Shown());
        // Up from the last page wraps to page 1, and Down from page 1 wraps to the last page.
        Do("click Up");
        Assert.Equal("1/2", Text("PageText"));
        Do("click Down");
        Assert.Equal("2/2", Text("PageText"));
        // Deleting the world on page 2 leaves six, all on page 1.
        Do($"click world{Enumerable.Range(0, 7).First(Visible)}", "click Delete");
        Assert.Equal("1/1", Text("PageText"));
        Assert.Equal(6, Shown());
    }

    [Fact]
    public void NewWorldTakesNoNameWhenBlankAndCopyWhileTaken()
    {
        Directory.CreateDirectory(Saves + "No Name");
        Host.Start();
        PastExpiry();
        // The typed name is blank. Blank becomes "No Name", and because that folder already
        // exists, "(copy)" is appended.
        Do("click Worlds", "click New world", "type NameField  ", "click Create", "wait 2");
        Assert.True(Directory.Exists(Saves + "No Name(copy)"));
        LoadWorld world = Get<LoadWorld>();
        // Playmode 0 opens the world in build mode, which is why Builder is active.
        Assert.Equal(("No Name(copy)", 0), (world.worldname, world.playmode));
        Assert.True(Active("Builder"));
    }

    [Fact]
    public void NewWorldFromAPresetCopiesItsFiles()
    {
        Directory.CreateDirectory(Application.persistentDataPath + "/presets/hills");
        File.WriteAllText(Application.persistentDataPath + "/presets/hills/marker", "x");
        Host.Start();
        PastExpiry();
        // Option 1 of the Presets dropdown is the "hills" folder made above. Its marker file must
        // appear in the new world.
        Do("click Worlds", "click New world", "type NameField mine", "choose Presets 1", "click Create", "wait 2");
        // The new folder and the stored worldname both end in a zero-width space (U+200B) after
        // the typed name.
        Assert.True(File.Exists(Saves + "mine\u200B/marker"));
        Assert.Equal("mine\u200B", Get<LoadWorld>().worldname);
    }

    [Fact]
    public void WorldActionsSavePresetDeleteAndOpen()
    {
        Directory.CreateDirectory(Saves + "A");
        File.WriteAllText(Saves + "A/file", "x");
        Directory.CreateDirectory(Saves + "B");
        Host.Start();
        PastExpiry();
        Do("click Worlds", "click A");
        Assert.Equal("A", Text("WorldTitle"));
        // Preset copies A's files under presets/A and adds A to the dropdown's options.
        Do("click Preset");
        Assert.True(File.Exists(Application.persistentDataPath + "/presets/A/file"));
        Assert.Contains(Get<TMPro.TMP_Dropdown>().options, o => o.text == "A");
        Do("click Delete");
        Assert.False(Directory.Exists(Saves + "A"));
        // With only B left, the pager drops to a single page.
        Assert.Equal("1/1", Text("PageText"));
        Do("click B", "click Open", "wait 2");
        Assert.Equal(("B", 0), (Get<LoadWorld>().worldname, Get<LoadWorld>().playmode));
    }

    [Fact]
    public void LevelButtonPlaysTheLevel()
    {
        Directory.CreateDirectory(Application.streamingAssetsPath + "/Levels/Tower");
        Host.Start();
        PastExpiry();
        Do("click Levels", "click Tower", "wait 2");
        LoadWorld world = Get<LoadWorld>();
        // A level comes from streamingAssets/Levels and opens with playmode 2. The player Body is
        // active and TestBuild is not.
        Assert.Equal(("Tower", 2), (world.worldname, world.playmode));
        Assert.True(Active("Body"));
        Assert.False(Active("TestBuild"));
    }

    [Fact]
    public void SettingsKeepTheirFloorsAndAreSavedWhenTheSceneCloses()
    {
        PastExpiry();
        Do("click Settings", "wait 1");
        Assert.Equal("5", Text("SensText"));
        // Five steps down from 5 stop at 1, so the fifth click is clamped. Render distance stops
        // at 0 in the same way.
        for (int i = 0; i < 5; i++) Do("click SensMinus");
        Assert.Equal("1", Text("SensText"));
        Do("click SensPlus", "click RenderMinus");
        Assert.Equal("0", Text("RenderText"));
        Do("click RenderPlus", "click Vsync");
        Assert.Equal(("2", "1", 0), (Text("SensText"), Text("RenderText"), QualitySettings.vSyncCount));
        // Nothing is stored while the panel is open. The values are saved only when it closes.
        Assert.False(PlayerPrefs.HasKey("sens"));
        Do("click SettingsBack");
        Assert.True(Active("MainMenuUI"));
        // The stored sensitivity is 30 times the shown value: 2 is stored as 60. The prefs file
        // records each entry as name, type letter and value, separated by tabs.
        Assert.Equal((60, 1, 0), (PlayerPrefs.GetInt("sens"), PlayerPrefs.GetInt("renderdistance"), PlayerPrefs.GetInt("Vsync")));
        Assert.Contains("sens\ti\t60", File.ReadAllText(Application.persistentDataPath + "/PlayerPrefs.txt"));
    }

    [Fact]
    public void SettingsFromPauseReturnToItAndTheGameRereadsTheSensitivity()
    {
        Open("w");
        Press("Escape");
        Do("click Settings", "wait 1", "click SensPlus", "click SettingsBack");
        Assert.True(Active("PauseScreen"));
        // The default shown value of 5, plus one step, is 6. Stored times 30, that gives 180, and
        // PlayerLook must have reread it.
        Assert.Equal(180, Get<PlayerLook>().sens);
    }

    [Fact]
    public void ChangedJumpKeyJumpsAndResetDropsIt()
    {
        PastExpiry();
        Do("click Settings", "wait 1", "click Jump");
        // After the Jump button is clicked, the next key pressed becomes the binding, stored as
        // its KeyCode number.
        Press("J");
        Assert.Equal((int)KeyCode.J, PlayerPrefs.GetInt("jumpKey"));
        Do("click SettingsBack");
        Open("w", 1);
        // Mode 1 starts on the Body. While it touches the block at 4 -1 4, J must give an upward
        // velocity.
        Do("touch 4 -1 4", "wait 2");
        Press("J");
        Assert.True(Get<Rigidbody>().velocity.y > 0);
        Do("untouch");
        Open("w");
        Press("Escape");
        Do("click Settings", "wait 1", "click Reset keys");
        Assert.False(PlayerPrefs.HasKey("jumpKey"));
    }

    [Fact]
    public void ExtrasShowTheSavePath()
    {
        PastExpiry();
        Do("click Extras");
        Assert.Contains(Application.persistentDataPath, Text("ExtrasText"));
    }
}
