// The host's part: builds the five scenes by the names the scripts load, with every field wired as
// the editor would wire it. Missing art (textures, sounds) is a blank placeholder.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI button: a click calls the method it is bound to.
/// </summary>
public class UiButton : MonoBehaviour
{
    public System.Action onClick;

    /// <summary>
    /// It fires on the press, not the release, and onClick must already be bound, as it is for
    /// every button built below.
    /// </summary>
    void OnMouseDown() { onClick(); }
}

public static class Scenes
{
    /// <summary>
    /// Register writes into a dictionary by name, so calling it again, as each test does, replaces
    /// the builders instead of failing.
    /// </summary>
    public static void Register()
    {
        Host.Register("intro", Intro);
        Host.Register("menu", Menu);
        Host.Register("main_1", Bridge);
        Host.Register("intermission", () => Make<Bed>("Bed", 0f, 0.5f, 2f));
        Host.Register("Game Over", GameOver);
    }

    /// <summary>
    /// The GameObject constructor adds the object to the host's list, so everything built here
    /// belongs to the scene being loaded and is dropped at the next Load.
    /// </summary>
    static GameObject Place(string name, float x, float y, float z)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// On an active object AddComponent runs Awake at once, before the caller sets any field, so
    /// fields wired after Make are first seen in Start or later.
    /// </summary>
    static T Make<T>(string name, float x = 0f, float y = 0f, float z = 0f) where T : Component =>
        Place(name, x, y, z).AddComponent<T>();

    /// <summary>
    /// Each call makes a fresh clip named placeholder that holds no sound data.
    /// </summary>
    static AudioClip Sound() => new AudioClip { name = "placeholder" };

    static void Intro()
    {
        var intro = Make<IntroController>("IntroController");
        intro.displayImage = Make<RawImage>("Image");
        intro.introTextures = new List<Texture> { new Texture { name = "placeholder 1" }, new Texture { name = "placeholder 2" } };
    }

    static void Menu()
    {
        var menu = Make<MenuControls>("MenuControls");
        Make<UiButton>("Play").onClick = menu.PlayPressed;
        Make<UiButton>("Exit").onClick = menu.ExitPressed;
    }

    static void GameOver()
    {
        var screen = Make<GameOverUI>("GameOverUI");
        screen.reasonDisplay = Make<TextMeshProUGUI>("Reason");
        Make<UiButton>("Restart").onClick = screen.RestartGame;
    }

    /// <summary>
    /// The bridge: the Player at the origin looking along +z at the wheel and the panels, the
    /// cabinet ahead to the right, the creature's spawn point out in front.
    /// </summary>
    static void Bridge()
    {
        // The Player tag lets FindGameObjectWithTag find this object; it is set only after this
        // component's Awake has run.
        var player = Make<PlayerItemHolder>("Player");
        player.gameObject.tag = "Player";
        var manager = Make<GameManager>("GameManager");
        manager.alarmSource = Make<AudioSource>("Alarm", 0f, 2.5f, 2f);
        manager.alarmSource.clip = Sound();

        var clamp = Make<LeverController>("ClampLever", 0.6f, 1f, 1.5f);
        // The lever turns its own transform, and FlashLever below does the same.
        clamp.leverModel = clamp.transform;
        clamp.clampPanel = Place("ClampPanel", 0f, 1.6f, 1.5f).transform;
        // The panel starts at height 1.6 and its lowered position is 0.4 lower, with the same x
        // and z.
        clamp.panelDownPos = new Vector3(0f, 1.2f, 1.5f);
        var wheel = Make<Wheel>("Wheel", 0f, 1f, 1.5f);
        wheel.lever = clamp;
        wheel.statusManager = manager;
        wheel.rotationSound = Sound();
        // Wheel and manager reference each other, and both links are wired here.
        manager.shipWheel = wheel;

        var puzzle = Make<ButtonPuzzle>("CoolingPanel", 1.5f, 1f, 1.5f);
        puzzle.statusManager = manager;
        puzzle.buttons = new List<GameObject>();
        for (int i = 1; i <= 4; i++)
        {
            // The buttons sit at x 1.4, 1.6, 1.8 and 2.0 as Button1 to Button4, and the list keeps
            // that order, with index 0 for Button1.
            var button = Make<PuzzleButton>("Button" + i, 1.2f + 0.2f * i, 1f, 1.5f);
            button.manager = puzzle;
            button.clickSound = Sound();
            puzzle.buttons.Add(button.gameObject);
        }
        manager.puzzleManager = puzzle;

        var display = Make<DisplayManager>("Display", 0f, 2f, 2f);
        display.statusManager = manager;
        // The five readouts stand in a row from x -0.8 to 0.8 in steps of 0.4, all at height 2.
        display.speedText = Make<TextMeshPro>("SpeedText", -0.8f, 2f, 2f);
        display.durabilityText = Make<TextMeshPro>("DurabilityText", -0.4f, 2f, 2f);
        display.coolantText = Make<TextMeshPro>("CoolantText", 0f, 2f, 2f);
        display.targetRangeText = Make<TextMeshPro>("TargetRangeText", 0.4f, 2f, 2f);
        display.statusAlertText = Make<TextMeshPro>("StatusAlertText", 0.8f, 2f, 2f);

        manager.dashboardFuses.Add(Fuse("DashFuse", -1f));
        manager.coolantFuses.Add(Fuse("CoolantFuse1", -1.3f));
        manager.coolantFuses.Add(Fuse("CoolantFuse2", -1.6f));
        for (int i = 1; i <= 4; i++)
        {
            // The bolts sit at x -0.5, 0, 0.5 and 1, and each bolt's visual and ghost share its
            // position.
            float x = -1f + 0.5f * i;
            var bolt = Make<BoltLogic>("Bolt" + i, x, 0.5f, 2f);
            bolt.statusManager = manager;
            bolt.boltVisual = Make<Rigidbody>("Bolt" + i + "Visual", x, 0.5f, 2f).gameObject;
            bolt.ghostVisual = Place("Bolt" + i + "Ghost", x, 0.5f, 2f);
            manager.activeBolts.Add(bolt);
        }
        Make<ItemSource>("BoltBox", -2f, 0.5f, 1f).itemToGive = PlayerItemHolder.HeldItem.Bolt;
        Make<ItemSource>("FuseBox", -2f, 1f, 1f).itemToGive = PlayerItemHolder.HeldItem.Fuse;

        // Inactive before MonsterAI is added, as in the scene, so its Awake waits for the spawn.
        var monsterObject = Place("Monster", 0f, 0f, 20f);
        monsterObject.SetActive(false);
        var monster = monsterObject.AddComponent<MonsterAI>();
        // The spawn point is at z 10, halfway between the Player at the origin and the creature's
        // parked place at z 20.
        monster.spawnPoint = Place("MonsterSpawn", 0f, 0f, 10f).transform;
        monster.playerTransform = player.transform;
        monster.ambientSound = Sound();
        manager.monster = monster;

        var flash = Make<LeverFlashController>("FlashLever", -0.6f, 1f, 1.5f);
        flash.leverModel = flash.transform;
        // The outdoor light hangs 5 above the spawn point.
        flash.outdoorLight = Make<Light>("OutdoorLight", 0f, 5f, 10f);
        flash.monster = monster;
        flash.leverClickSound = Sound();
        flash.flashEnergySound = Sound();

        Make<CabinetDoor>("Cabinet", 2f, 1f, 2f);

        var failure = Make<BoltTimedEvent>("Failure");
        // Index 0 is Bolt1, since the bolts were added in order; the failure also takes the
        // dashboard fuse and the monster's whole GameObject rather than its MonsterAI.
        failure.boltsToDrop.Add(manager.activeBolts[0]);
        failure.fusesToBreak.Add(manager.dashboardFuses[0]);
        failure.monster = monsterObject;
    }

    static BrokenFuse Fuse(string name, float x)
    {
        var fuse = Make<BrokenFuse>(name, x, 2f, 1.5f);
        // The sparks sit 0.1 nearer the Player than their fuse, at the same height 2.
        fuse.sparks = Place(name + "Sparks", x, 2f, 1.4f);
        fuse.sparkSound = Sound();
        return fuse;
    }
}
