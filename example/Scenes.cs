/*
 * Builds every scene in code: Register maps each scene name to a builder method that runs when
 * that scene loads, and each builder creates GameObjects, adds the game's scripts and fills in
 * their fields, button listeners and private serialized fields. Text, Btn and Prefab all go
 * through Ui, so each label is a child named "Text", which GetComponentInChildren<TMP_Text> and
 * Host.Find by text both reach. Creation order sets child indices. LoadWorld.Load reaches the
 * toolbar slots through a fixed chain of GetChild indices, so adding or reordering children under
 * Player or its UI changes what that lookup finds.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the four scenes in code, as shared/DESIGN.md "Scenes" lists them. UI positions are screen
/// pixels (1920x1080, origin bottom-left); the scripts find objects by child index and by name.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Registering only stores the builders; Host.Start calls this before loading "Main menu",
        // and a builder runs when its scene is loaded.
        Engine.RegisterScene("Main menu", MainMenuScene);
        Engine.RegisterScene("Settings", SettingsScene);
        // Main and PlayALevel share one builder; the flag picks the level variant of its menus.
        Engine.RegisterScene("Main", () => GameScene(false));
        Engine.RegisterScene("PlayALevel", () => GameScene(true));
    }

    // A UI object centred at (x, y); with w > 0 it has an Image (clickable), with text a label child.
    static GameObject Ui(string name, Transform parent, float x, float y, float w = 0, float h = 60, string text = null)
    {
        var go = new GameObject(name);
        var rt = go.AddComponent<RectTransform>();
        // With a null parent the object is a scene root, which Prefab needs before it turns the
        // object into an asset.
        if (parent != null) rt.SetParent(parent);
        // World position set after parenting, so x and y stay screen pixels whatever the parent's
        // position is.
        rt.position = new Vector3(x, y, 0);
        if (w > 0)
        {
            rt.sizeDelta = new Vector2(w, h);
            go.AddComponent<Image>();
        }
        // Text calls Ui without text, so the label gets no label of its own and the recursion
        // stops after one level. The label shares the object's centre.
        if (text != null) Text("Text", rt, x, y, text);
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent, float x, float y, string text)
    {
        // The TextMeshProUGUI sits on the object Ui returns, so Host.Find matches a label both by
        // its own name and by the text it shows.
        var t = Ui(name, parent, x, y).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static GameObject Btn(string name, Transform parent, float x, float y, string text, UnityAction click, float w = 300)
    {
        // Height is always 60; only the width changes (200, 180 or 120 for the smaller buttons).
        var go = Ui(name, parent, x, y, w, 60, text);
        go.AddComponent<Button>().onClick.AddListener(click);
        return go;
    }

    // A button taken out of the scene, for the scripts to Instantiate.
    static GameObject Prefab(string name, float w, float h, string text)
    {
        var go = Ui(name, null, 0, 0, w, h, text);
        go.AddComponent<Button>();
        Engine.MakeAsset(go);
        return go;
    }

    static GameObject Child(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        // Local, unlike Ui's world position, so the offsets follow the parent: the body's
        // GroundCheck at local y -1 lies 0.75 below the body once the body is scaled to .75.
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    // Sets fields by name, private [SerializeField] ones too: Set(obj, "a", 1, "b", 2).
    static void Set(object o, params object[] pairs)
    {
        // pairs alternates names and values. An odd count throws on pairs[i + 1]. A name with no
        // such field makes GetField return null, so SetValue throws.
        for (int i = 0; i < pairs.Length; i += 2)
            o.GetType().GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, pairs[i + 1]);
    }

    /// <summary>
    /// A mono clip of 4410 samples at 44100 Hz, so 0.1 s long. Each call makes a new clip.
    /// </summary>
    static AudioClip Clip() => AudioClip.Create("click", 4410, 1, 44100, false);

    static void MainMenuScene()
    {
        var root = Ui("MainMenuController", null, 0, 0);
        var mm = root.AddComponent<MainMenu>();
        var source = root.AddComponent<AudioSource>();
        var clip = Clip();
        var t = root.transform;
        mm.backgrounddarker = Ui("Background", t, 960, 540);
        mm.MainMenuUI = Ui("MainMenuUI", t, 960, 540);
        string[] names = { "Worlds", "Levels", "Tutorials", "Extras", "Settings", "Quit" };
        // Paired with names by index, so both arrays must keep the same order and length.
        UnityAction[] acts = { mm.Worldmenu, mm.LevelsUI, mm.TuturialsMenu, mm.LoadExtras, mm.Settingsmenu, mm.Quit };
        for (int i = 0; i < names.Length; i++)
        {
            // Buttons go down from y 740 in steps of 80, so Worlds is at 740 and Quit at 340.
            // Every PlayAudio shares the root's AudioSource and one clip.
            var pa = Btn(names[i] + "Button", mm.MainMenuUI.transform, 960, 740 - 80 * i, names[i], acts[i]).AddComponent<PlayAudio>();
            pa.source = source;
            pa.Uiclip = clip;
        }

        // Worlds: child 0 open-world panel, child 1 world list, then the new-world panel and back.
        var wg = Ui("WorldsUI", t, 960, 540);
        var w = wg.AddComponent<WorldsUI>();
        mm.WorldUI = wg;
        w.OpenWorldMenu = Ui("OpenWorldMenu", wg.transform, 960, 540);
        w.text = Text("WorldTitle", w.OpenWorldMenu.transform, 960, 700, "");
        Btn("Close", w.OpenWorldMenu.transform, 960, 380, "Close", w.NormalworldMenu);
        // The panel is assigned inside the expression, so list is the transform of
        // NormalWorldMenu.
        var list = (w.NormalWorldMenu = Ui("WorldList", wg.transform, 960, 540)).transform;
        Btn("NewWorld", list, 960, 300, "New world", w.AddworldMenu);
        w.pageswitcher = Ui("PageSwitcher", list, 1300, 540);
        Btn("PageUp", w.pageswitcher.transform, 1300, 620, "Up", w.pageup, 200);
        Btn("PageDown", w.pageswitcher.transform, 1300, 460, "Down", w.pagedown, 200);
        w.pagetext = Text("PageText", list, 1300, 540, "");
        var nw = (w.NewWorldMenu = Ui("NewWorldMenu", wg.transform, 960, 540)).transform;
        // The text of the name input; "type NameField NAME" writes it, ending in U+200B.
        w.field = Ui("NameField", nw, 960, 640, 400).AddComponent<TextMeshProUGUI>();
        // U+200B alone is the empty name, the same form the type command writes. Host.Find trims
        // it when it matches by text.
        w.field.text = "\u200B";
        w.presets = Ui("Presets", nw, 960, 540, 400).AddComponent<TMP_Dropdown>();
        Btn("Create", nw, 860, 420, "Create", w.Addworld, 180);
        Btn("Cancel", nw, 1060, 420, "Cancel", w.NormalworldMenu, 180);
        Btn("WorldsBack", wg.transform, 960, 200, "Back", mm.LoadMainMenu);
        // World buttons sit 80 apart at scale .65; open, delete, play and preset at +-150, +-40.
        w.button = Prefab("WorldButton", 400, 100, "");
        w.openbutton = Prefab("Open", 250, 70, "Open");
        w.deletebutton = Prefab("Delete", 250, 70, "Delete");
        w.playbutton = Prefab("Play", 250, 70, "Play");
        w.presetbutton = Prefab("Preset", 250, 70, "Preset");
        // Hidden once built. Inside WorldsUI only WorldList stays active, so the list is what
        // shows when WorldsUI is activated.
        w.OpenWorldMenu.SetActive(false);
        w.pageswitcher.SetActive(false);
        w.NewWorldMenu.SetActive(false);
        wg.SetActive(false);

        // Levels: buttons 175 apart at scale 1.5, from (-700, 275) around the panel's centre.
        var lv = Ui("LevelsPanel", t, 960, 540);
        lv.AddComponent<LevelsUI>().button = Prefab("LevelButton", 100, 100, "");
        Btn("LevelsBack", lv.transform, 960, 960, "Back", mm.LoadMainMenu);
        mm.Levels = lv;

        mm.Tuturials = Ui("TutorialsPanel", t, 960, 540);
        Text("TutorialsText", mm.Tuturials.transform, 960, 640, "WASD to move, mouse to look; left click removes a block, right click places one");
        Btn("TutorialsBack", mm.Tuturials.transform, 960, 200, "Back", mm.LoadMainMenu);

        mm.Extras = Ui("ExtrasPanel", t, 960, 540);
        Text("ExtrasText", mm.Extras.transform, 960, 640, "").gameObject.AddComponent<SaveFolder>();
        Btn("ExtrasBack", mm.Extras.transform, 960, 200, "Back", mm.LoadMainMenu);
        // Each panel is built while active and hidden here; the main menu buttons are the only
        // panel left showing.
        foreach (var p in new[] { lv, mm.Tuturials, mm.Extras }) p.SetActive(false);

        // Last, so that its full-screen screen is drawn over everything.
        var pp = new GameObject("PiracyProtection").AddComponent<PiracyProtection>();
        // A 1920x1080 Image centred at (960, 540) covers the whole screen, with its message as the
        // label child.
        pp.piracyScreen = Ui("PiracyScreen", pp.transform, 960, 540, 1920, 1080, "This version has expired");
        pp.piracyScreen.SetActive(false);
    }

    static void SettingsScene()
    {
        var sg = Ui("SettingsMenu", null, 0, 0);
        var s = sg.AddComponent<Settingsmenu>();
        var t = sg.transform;
        // Minus button, value text and plus button sit at x 760, 960 and 1160, sensitivity in row
        // 700 and render in row 600.
        Btn("SensMinus", t, 760, 700, "-", s.RemoveSens, 120);
        s.SensText = Text("SensText", t, 960, 700, "");
        Btn("SensPlus", t, 1160, 700, "+", s.AddSens, 120);
        Btn("RenderMinus", t, 760, 600, "-", s.Removerend, 120);
        s.RenderText = Text("RenderText", t, 960, 600, "");
        Btn("RenderPlus", t, 1160, 600, "+", s.Addrend, 120);
        s.Vsynctoggle = Ui("Vsync", t, 960, 500, 300, 60, "Vsync").AddComponent<Toggle>();
        // The toggle passes its new bool state to Vsync on every change.
        s.Vsynctoggle.onValueChanged.AddListener(s.Vsync);
        string[] keys = { "jumpKey", "sprintKey", "slideKey" }, labels = { "Jump", "Sprint", "Slide" };
        for (int i = 0; i < 3; i++)
        {
            // A local copy, so each lambda captures its own key. Capturing i would leave every
            // button with i = 3 after the loop, past the end of keys.
            string key = keys[i];
            Btn(key, t, 740 + 220 * i, 400, labels[i], () => s.changekey(key), 200);
        }
        Btn("ResetKeys", t, 960, 300, "Reset keys", s.restkeybinds);
        Btn("SettingsBack", t, 960, 200, "Back", s.back);
    }

    // Main, and PlayALevel (level: no Test/Build and double-jump buttons; Quit to menu in place of Build).
    static void GameScene(bool level)
    {
        var world = new GameObject("LoadWorld").AddComponent<LoadWorld>();
        // The index in this list is the block ID, so Start is 7, the ID LoadWorld.HasStartBlock
        // looks for.
        var names = "Air,Block,Kill floor,Kill block,Checkpoint,Finish,Slope,Start,Grapple,Boost,Launch pad,Cloud,Ladder,Target,On block,Off block,On block (off),Off block (off),Ice".Split(',');
        world.blocktypes = new BlockType[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Air (0), Slope (6) and the two switched-off on/off blocks (16, 17) are not solid.
            // Slope is still rendered and still counts as ground.
            bool solid = i != 0 && i != 6 && i != 16 && i != 17;
            world.blocktypes[i] = new BlockType
            {
                blockName = names[i], isSolid = solid, rendered = solid || i == 6, ground = solid || i == 6,
                backFaceTexture = i, frontFaceTexture = i, topFaceTexture = i, bottomFaceTexture = i,
                leftFaceTexture = i, rightFaceTexture = i, iconTexture = i,
            };
        }
        world.ToolTex = new Texture2D(256, 256);
        // LoadWorld.AddChunk puts chunks on layer 8, so this mask (1 << 8 = 256) selects the
        // chunks' layer for ground checks and grapples.
        LayerMask ground = 1 << 8;

        var player = new GameObject("Player");
        var mf = player.AddComponent<MenuFunctions>();
        var inv = player.AddComponent<Inventory>();
        // One world shared by the menus, the inventory, the slots, the raycast and the movement
        // scripts.
        inv.world = mf.world = world;

        // 0 the builder: flies and edits blocks in build mode.
        var builder = Child("Builder", player.transform);
        var bcam = Child("CameraPoint", builder.transform, 0, .6f);
        var bori = Child("Orientation", builder.transform);
        var bm = builder.AddComponent<BuildingMovement>();
        bm.speed = 7;
        bm.orientation = bori.transform;
        builder.AddComponent<AudioSource>().clip = Clip();
        var ray = builder.AddComponent<Raycast>();

        // 1 the player body: runs in test mode (inactive until then).
        var body = Child("Body", player.transform);
        body.transform.localScale = new Vector3(.75f, .75f, .75f);
        Child("CameraPoint", body.transform, 0, .6f);
        Child("Orientation", body.transform);
        // Keep the body's child order: Host's touch command moves the body by its child 2, this
        // GroundCheck.
        var groundCheck = Child("GroundCheck", body.transform, 0, -1);
        var gunTip = Child("GunTip", body.transform, .5f, 0, .5f);
        body.AddComponent<Rigidbody>();
        var pm = body.AddComponent<PlayerMovement>();
        var grapple = body.AddComponent<Grapple>();
        body.AddComponent<LineRenderer>();
        var wallRun = body.AddComponent<WallRun>();

        // 2 the camera holder, child 0 the camera.
        var holder = Child("CameraHolder", player.transform);
        // The camera follows the builder's camera point, not the body's.
        holder.AddComponent<MoveCamera>().cameraPosition = bcam.transform;
        var camGo = Child("Camera", holder.transform);
        var cam = camGo.AddComponent<Camera>();
        var look = camGo.AddComponent<PlayerLook>();
        look.orientation = bori.transform;
        Set(look, "wallRun", wallRun);

        // Private fields filled by name through Set. The float literals give float values for the
        // float fields.
        Set(pm, "world", world, "groundCheck", groundCheck.transform, "groundMask", ground, "camera", cam.transform,
            "slideForce", 15f, "slideDrag", .5f, "iceDrag", 1f, "launchpadforce", 20f);
        grapple.loadworld = world;
        grapple.ground = ground;
        grapple.gunTip = gunTip.transform;
        grapple.camera = cam.transform;
        grapple.player = body.transform;

        // 3 the UI: 0 death menu, 1 HUD, 2 pause screen, 3 finish menu, 4 inventory, 5 warning.
        var ui = Ui("UI", player.transform, 0, 0).transform;
        var death = Ui("DeathMenu", ui, 960, 540);
        Btn("Respawn", death.transform, 960, 620, "Respawn", pm.Respawn);
        Btn("DeathRestart", death.transform, 960, 540, "Restart", pm.StartPosition);
        // A level is never built (P is off in mode 2): its menus quit to the main menu in place of Build.
        if (level) Btn("DeathQuit", death.transform, 960, 460, "Quit to menu", mf.Quit);
        else Btn("DeathBuild", death.transform, 960, 460, "Build", pm.Build);

        var hud = Ui("HUD", ui, 960, 540);
        Text("Crosshair", hud.transform, 960, 540, "+");
        var blockText = Text("BlockText", hud.transform, 960, 170, "");
        Text("Hint", hud.transform, 960, 1040, "E blocks, P test, Z save, Esc pause");
        // Hotbar: child 0 the selection mark, child 1 > child 0 the nine slots, 105 apart.
        var hotbar = Ui("Hotbar", hud.transform, 960, 30);
        // At x 540, the same x as Slot1, so the mark starts over the first slot.
        var selected = Ui("Selected", hotbar.transform, 540, 80);
        var slots = Ui("Slots", Ui("Bar", hotbar.transform, 960, 80).transform, 960, 80).transform;
        for (int i = 0; i < 9; i++)
        {
            // Slot i lies at 540 + 105 * i, from 540 for Slot1 to 1380 for Slot9.
            var slot = Ui("Slot" + (i + 1), slots, 540 + 105 * i, 80, 100, 100).AddComponent<Slot>();
            slot.invscript = inv;
            slot.world = world;
            slot.raycast = ray;
            slot.mf = mf;
        }

        var pause = Ui("PauseScreen", ui, 960, 540);
        var pt = pause.transform;
        // Pause buttons step down by 70 from 820 to 260. In a level the Test and Double jump rows
        // at 470 and 400 stay empty.
        Btn("Resume", pt, 960, 820, "Resume", mf.Pause);
        Btn("PlayFromStart", pt, 960, 750, "Play from start", mf.PLayFromStart);
        Btn("PauseSettings", pt, 960, 680, "Settings", mf.settingsmenu);
        Btn("Save", pt, 960, 610, "Save", mf.Save);
        Btn("Load", pt, 960, 540, "Load", mf.Load);
        if (!level)
        {
            // The field is the button's "Text" label child made by Ui. In a level it and dj_txt
            // are never set.
            mf.buttontext = Btn("TestBuild", pt, 960, 470, "Test", mf.SwitchPlayer).GetComponentInChildren<TMP_Text>();
            mf.dj_txt = Btn("DoubleJump", pt, 960, 400, "Double jump", mf.doublejumpToggle).GetComponentInChildren<TMP_Text>();
        }
        Btn("ResetRecord", pt, 960, 330, "Reset record", mf.resetRecord);
        Btn("QuitToMenu", pt, 960, 260, "Quit to menu", mf.Quit);

        // The finish menu's child 3 is the time text.
        var finish = Ui("FinishMenu", ui, 960, 540);
        Btn("FinishRestart", finish.transform, 960, 460, "Restart", pm.StartPosition);
        if (level) Btn("FinishQuit", finish.transform, 960, 380, "Quit to menu", mf.Quit);
        else Btn("FinishBuild", finish.transform, 960, 380, "Build", pm.Build);
        // Title and Time come after both buttons, so Time is child 3 in either variant.
        Text("FinishTitle", finish.transform, 960, 700, "Finish");
        Text("Time", finish.transform, 960, 620, "");

        // The palette: one Source per block type, 6 to a row, above the hotbar.
        var invPanel = Ui("InventoryPanel", ui, 960, 600);
        for (int i = 1; i < names.Length; i++)
        {
            // Starts at 1, so Air gets no Source. For example, i = 1 lands at (685, 700), i = 7 at
            // (685, 590) and i = 18 at (1235, 480).
            var src = Ui("Source" + i, invPanel.transform, 685 + 110 * ((i - 1) % 6), 700 - 110 * ((i - 1) / 6), 100, 100).AddComponent<Source>();
            src.inv = inv;
            Set(src, "item_id", i, "world", world);
        }
        var warning = Text("WarningText", ui, 960, 900, "Only in build mode").gameObject;

        // The preview cube, a little over one block so that it shows over the block it marks.
        var cube = new GameObject("PreviewCube");
        cube.AddComponent<BoxCollider>();
        cube.transform.localScale = new Vector3(1.01f, 1.01f, 1.01f);

        ray.cam = cam;
        ray.range = 8;
        ray.Block = cube;
        ray.world = world;
        ray.blockText = blockText;
        ray.resettime = .2f;
        // Ui gives every object a RectTransform, so this cast holds.
        ray.selectedblocksprite = (RectTransform)selected.transform;

        mf.pausescreen = pause;
        mf.croshair = hud;
        mf.Inventory = invPanel;
        mf.cube = cube;
        mf.grapple = grapple;
        mf.blockText = blockText.gameObject;
        mf.pm = pm;
        mf.WarningText = warning;
        // The body and the menus start hidden, so the scene opens with the builder, the HUD and
        // the hotbar.
        foreach (var g in new[] { body, death, pause, finish, invPanel, warning }) g.SetActive(false);
    }
}
