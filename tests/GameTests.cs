/*
 * Each test plays one job of the game through the host. It loads a scene by its registered name,
 * clicks objects by name, advances game time in 0.02 s frames with Host.Run, and checks positions,
 * texts, GameManager fields or the captured console output. Scene state sits in Host's static
 * lists and every Load rebuilds it, so each test begins by loading the scene it needs. Debug.Log
 * writes to the console, which is redirected into a StringWriter owned by the test instance, so
 * checks against the log see only the current test's lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job played through the example's scenes: load, click by name, let game time pass, then read
/// what the player sees, the game's state or its log.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with an empty log.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        Console.SetOut(log);
        Scenes.Register();
    }

    static T Get<T>(string name) => Host.Find(name).GetComponent<T>();

    static void Click(string name)
    {
        // Only the press is checked, and it fails the test when no active object has that name.
        Assert.True(Host.MouseDown(name));
        Host.MouseUp(name);
    }

    /// <summary>
    /// The bridge after its first frame, with no wear, no heat rise, no random fuse or creature, no
    /// mission end and no scripted failure unless a test asks for them.
    /// </summary>
    static GameManager Bridge(float failureDelay = 1e6f)
    {
        Host.Load("main_1");
        // The delay is set after Load but before the first frame, so it is already in place when
        // Start first runs.
        Get<BoltTimedEvent>("Failure").delaySeconds = failureDelay;
        // After this one frame every behaviour's Start has run, and the overrides below come after
        // it.
        Host.Run(0.02f);
        var manager = Get<GameManager>("GameManager");
        manager.fuseBreakChance = 0f;
        manager.monsterSpawnChance = 0f;
        manager.minTargetSpeed = 0f;
        manager.baseDegradation = 0f;
        manager.tempRiseSpeed = 0f;
        manager.missionTimer = 1e6f;
        return manager;
    }

    /// <summary>
    /// Waits for a heat event (a 40% chance every 25 s) and reads its code, 1-based, from the log.
    /// </summary>
    List<int> Overheat(GameManager manager)
    {
        // The loop runs up to 1000 one-second steps, and the assert fails the test if heating
        // never starts in that time.
        for (int i = 0; i < 1000 && !manager.isTempRising; i++) Host.Run(1f);
        Assert.True(manager.isTempRising);
        // This reads the first code in this test's log; if nothing matches, the group is empty and
        // so is the list.
        string code = Regex.Match(log.ToString(), "КОД ОХЛАЖДЕНИЯ: ([0-9 ]+)").Groups[1].Value;
        return code.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
    }

    [Fact]
    public void IntroFadesEachPictureInHoldsAndFadesOutThenLoadsTheMenu()
    {
        Host.Load("intro");
        var image = Get<RawImage>("Image");
        // Time trace: at 0.5 s the first picture is half faded in, at 2.5 s it is fully shown, at
        // 3.8 s it is mostly faded out, at 4.5 s the second picture is up, and by 8.5 s the menu
        // has loaded.
        Host.Run(0.5f);
        Assert.Equal("placeholder 1", image.texture.name);
        Assert.InRange(image.color.a, 0.4f, 0.6f);
        Host.Run(2f);
        Assert.Equal(1f, image.color.a);
        Host.Run(1.3f);
        Assert.InRange(image.color.a, 0.1f, 0.3f);
        Host.Run(0.7f);
        Assert.Equal("placeholder 2", image.texture.name);
        Host.Run(4f);
        Assert.Equal("menu", Host.SceneName);
    }

    [Fact]
    public void MenuPlayLoadsTheBridgeAndExitQuits()
    {
        Host.Load("menu");
        Click("Exit");
        // Exit only raises QuitRequested and the scene keeps running, so Play can still be
        // clicked.
        Assert.True(Host.QuitRequested);
        Click("Play");
        // The new scene loads at the end of a frame, so one frame has to pass before SceneName
        // changes.
        Host.Run(0.02f);
        Assert.Equal("main_1", Host.SceneName);
    }

    [Fact]
    public void HoldingTheWheelTurnsItAndRaisesSpeedAndReleaseUnwindsAndDragSlows()
    {
        var manager = Bridge();
        var wheel = Get<Transform>("Wheel");
        float start = manager.currentSpeed;
        Host.MouseDown("Wheel");
        Host.Run(0.4f);
        // A forward.x above 0.9 means the wheel has turned more than about 64 degrees from +z
        // toward +x.
        Assert.True(wheel.forward.x > 0.9f);
        float held = manager.currentSpeed;
        Assert.True(held > start + 4000f);
        Host.MouseUp("Wheel");
        Host.Run(1f);
        Assert.True(manager.currentSpeed < start);
        Assert.Equal(1f, wheel.forward.z, 3);
        float rest = manager.currentSpeed;
        Host.Run(1f);
        // With the wheel released, speed is expected to drop by about 60 a second, which is 1.2
        // per 0.02 s frame.
        Assert.InRange(manager.currentSpeed, rest - 61f, rest - 59f);
    }

    [Fact]
    public void ClampLeverLocksTheWheelAtItsAngleAndWearsTheHull()
    {
        var manager = Bridge();
        manager.baseDegradation = 0.2f;
        var wheel = Get<Wheel>("Wheel");
        Host.MouseDown("Wheel");
        Click("ClampLever");
        Host.Run(1f);
        Host.MouseUp("Wheel");
        Assert.True(wheel.IsPhysicallyClamped());
        Quaternion angle = wheel.transform.rotation;
        Assert.True(wheel.transform.forward.z < 0.9f);
        float durability = manager.durability;
        Host.MouseDown("Wheel");
        Host.Run(1f);
        Assert.Equal(angle, wheel.transform.rotation);
        // Held against the clamp for 1 s, the hull must lose more than 5 × 0.2 × speed / 10000,
        // which is 0.5 at speed 5000.
        Assert.True(durability - manager.durability > 5f * 0.2f * manager.currentSpeed / 10000f);
        Click("ClampLever");
        Host.Run(1f);
        Assert.False(wheel.IsPhysicallyClamped());
    }

    [Fact]
    public void WornHullDropsABoltAndABoltFromTheBoxScrewsItBack()
    {
        var manager = Bridge();
        manager.durability = 84f;
        Host.Run(3f);
        // Three bolts left means one fell, and Single then fails the test unless exactly one of
        // the four is extracted.
        BoltLogic fallen = manager.activeBolts.Count == 3
            ? Enumerable.Range(1, 4).Select(i => Get<BoltLogic>("Bolt" + i)).Single(b => b.isExtracted) : null;
        Assert.NotNull(fallen);
        Assert.True(fallen.ghostVisual.activeSelf);
        Click(fallen.gameObject.name);
        // Clicking with empty hands leaves the bolt out, and only after the BoltBox click does the
        // same click screw it back.
        Host.Run(1.5f);
        Assert.True(fallen.isExtracted);
        Click("BoltBox");
        Click(fallen.gameObject.name);
        Host.Run(1.5f);
        Assert.False(fallen.isExtracted);
        Assert.True(fallen.boltVisual.activeSelf);
        Assert.Equal(99f, manager.durability);
        Assert.Equal(4, manager.activeBolts.Count);
    }

    [Fact]
    public void OverheatLogsACodeThatRestoresCoolingWhenPressedInOrder()
    {
        var manager = Bridge();
        foreach (int button in Overheat(manager)) Click("Button" + button);
        Assert.False(manager.isTempRising);
        Assert.Equal(60f, manager.coolantTemp);
    }

    [Fact]
    public void AWrongPressRestartsTheCode()
    {
        var manager = Bridge();
        List<int> code = Overheat(manager);
        // code[1] % 4 + 1 is the next button number, wrapping 4 to 1, so the second press is
        // always wrong: 2 becomes 3 and 4 becomes 1.
        foreach (int button in new[] { code[0], code[1] % 4 + 1, code[1], code[2], code[3] }) Click("Button" + button);
        Assert.True(manager.isTempRising);
        Assert.Contains("Ошибка кода! Сброс последовательности.", log.ToString());
    }

    [Fact]
    public void CodePressesDoNothingWhileACoolantFuseIsBlown()
    {
        var manager = Bridge();
        List<int> code = Overheat(manager);
        Get<BrokenFuse>("CoolantFuse2").Break();
        foreach (int button in code) Click("Button" + button);
        Assert.True(manager.isTempRising);
        Assert.Contains("КНОПКИ ОБЕСТОЧЕНЫ", log.ToString());
        // A fuse from the box repairs CoolantFuse2, and the same code then works.
        Click("FuseBox");
        Click("CoolantFuse2");
        foreach (int button in code) Click("Button" + button);
        Assert.False(manager.isTempRising);
    }

    [Fact]
    public void AWorkingFuseBlowsAndOnlyAFuseFromTheBoxRepairsIt()
    {
        var manager = Bridge();
        manager.fuseBreakChance = 1f;
        // With every break check certain to succeed, the test expects exactly one of the three
        // fuses to be blown by 30.1 s.
        Host.Run(30.1f);
        BrokenFuse blown = new[] { "DashFuse", "CoolantFuse1", "CoolantFuse2" }.Select(Get<BrokenFuse>).Single(f => !f.isRepaired);
        var sound = blown.GetComponent<AudioSource>();
        Assert.True(blown.sparks.activeSelf && sound.isPlaying && sound.loop);
        Click(blown.gameObject.name);
        Assert.False(blown.isRepaired);
        Click("FuseBox");
        Click(blown.gameObject.name);
        Assert.True(blown.isRepaired);
        Assert.False(blown.sparks.activeSelf || sound.isPlaying);
    }

    [Fact]
    public void DashboardShowsTheShipAndGoesDarkWhileDashFuseIsBlown()
    {
        var manager = Bridge();
        Host.Run(0.1f);
        string[] names = { "SpeedText", "DurabilityText", "CoolantText", "TargetRangeText", "StatusAlertText" };
        string[] texts = names.Select(n => Get<TextMeshPro>(n).text).ToArray();
        // The expected readouts for a fresh bridge are hull 100%, coolant 60.0 °C, a goal starting
        // at 0 because minTargetSpeed was set to 0, and an OK status.
        Assert.Equal(new[] { $"SPEED\n{manager.currentSpeed:F0}", "КОРПУС\n100%", $"TEMP\n{60f:F1}°C",
            $"GOAL\n0-{manager.maxTargetSpeed:F0}", "<color=green>OK</color>" }, texts);
        manager.durability = 20f;
        Host.Run(0.1f);
        Assert.Equal("<color=yellow>INTEGRITY LOW</color>", Get<TextMeshPro>("StatusAlertText").text);
        manager.isTempRising = true;
        Host.Run(0.1f);
        // The overheat alert wins over the low-hull one, since durability is still 20 here.
        Assert.Equal("<color=red>OVERHEAT</color>", Get<TextMeshPro>("StatusAlertText").text);
        Get<BrokenFuse>("DashFuse").Break();
        Host.Run(0.1f);
        // While the dashboard fuse is blown, all five readouts are switched off, and they come
        // back once it is repaired.
        Assert.DoesNotContain(names, n => Host.Find(n).activeSelf);
        Click("FuseBox");
        Click("DashFuse");
        Host.Run(0.1f);
        Assert.All(names, n => Assert.True(Host.Find(n).activeSelf));
    }

    [Fact]
    public void AlarmSoundsWhileHullIsLowOrCoolantOverheats()
    {
        var manager = Bridge();
        var alarm = Get<AudioSource>("Alarm");
        manager.durability = 29f;
        Host.Run(0.1f);
        Assert.True(alarm.isPlaying);
        manager.durability = 50f;
        Host.Run(0.1f);
        Assert.False(alarm.isPlaying);
        manager.isTempRising = true;
        Host.Run(0.1f);
        Assert.True(alarm.isPlaying);
    }

    [Fact]
    public void CreatureSpawnsAndWalksUpToStopDistanceGrowingLouder()
    {
        var manager = Bridge();
        manager.monsterSpawnChance = 1f;
        // With spawn chance 1 the creature is expected out by 20.1 s and still within 0.3 of its
        // spawn point.
        Host.Run(20.1f);
        var monster = Get<MonsterAI>("Monster");
        Assert.True(monster.gameObject.activeSelf);
        Assert.True(Vector3.Distance(monster.transform.position, Get<Transform>("MonsterSpawn").position) < 0.3f);
        var sound = monster.GetComponent<AudioSource>();
        float far = sound.volume;
        Host.Run(10f);
        // Ten seconds later it stands 1.9 to 2 units from the Player, and its sound is playing
        // louder than before.
        Assert.InRange(Vector3.Distance(monster.transform.position, Get<Transform>("Player").position), 1.9f, 2f);
        Assert.True(sound.isPlaying && sound.volume > far);
    }

    [Fact]
    public void FlashLeverFlashesScaresOffAFarCreatureAndLeavesANearOne()
    {
        var manager = Bridge();
        manager.monsterSpawnChance = 1f;
        Host.Run(20.1f);
        var light = Get<Light>("OutdoorLight");
        var lever = Get<Transform>("FlashLever");
        Click("FlashLever");
        // 0.2 s after the click the light is on and bright, the lever points down, and the
        // creature, still far away, is gone.
        Host.Run(0.2f);
        Assert.True(light.enabled && light.intensity > 10f);
        Assert.True(lever.forward.y < -0.9f);
        Assert.False(Host.Find("Monster").activeSelf);
        Host.Run(2f);
        Assert.False(light.enabled);
        Assert.Equal(1f, lever.forward.z, 3);
        // Another 46 s lets a new creature spawn and walk up close, and a flash then leaves it in
        // the scene.
        Host.Run(46f);
        Click("FlashLever");
        Host.Run(0.2f);
        Assert.True(Host.Find("Monster").activeSelf);
    }

    [Fact]
    public void CabinetOpensOnClickAndClosesItselfAsThePlayerTurns()
    {
        Bridge();
        var door = Get<CabinetDoor>("Cabinet");
        Click("Cabinet");
        Host.Run(2f);
        Assert.True(door.isOpen);
        // When open, the door's up axis points along +x, and it returns to +y once the Player
        // turns round and the door closes.
        Assert.True((door.transform.rotation * new Vector3(0f, 1f, 0f)).x > 0.99f);
        Get<Transform>("Player").Rotate(new Vector3(0f, 180f, 0f));
        Host.Run(2f);
        Assert.False(door.isOpen);
        Assert.True((door.transform.rotation * new Vector3(0f, 1f, 0f)).y > 0.99f);
    }

    [Fact]
    public void ScriptedFailureStrikesAndItsBoltIsNotCountedTwiceWhenRepaired()
    {
        // The scripted failure is due 1 s in, and 3.6 s later the bolt, the dashboard fuse, the
        // creature and the darkness are checked.
        var manager = Bridge(1f);
        Host.Run(3.6f);
        var bolt = Get<BoltLogic>("Bolt1");
        Assert.True(bolt.isExtracted);
        Assert.False(Get<BrokenFuse>("DashFuse").isRepaired);
        Assert.True(Host.Find("Monster").activeSelf);
        Assert.Equal(Color.black, RenderSettings.ambientLight);
        Click("BoltBox");
        Click("Bolt1");
        Host.Run(1.5f);
        Assert.False(bolt.isExtracted);
        // The count is four, not five, because the bolt the failure dropped is counted only once
        // when it returns.
        Assert.Equal(4, manager.activeBolts.Count);
    }

    [Fact]
    public void MissionTimerRunningOutLoadsTheIntermission()
    {
        var manager = Bridge();
        manager.missionTimer = 0.5f;
        // 0.6 s passes the 0.5 s timer, and the load happens at the end of that frame.
        Host.Run(0.6f);
        Assert.Equal("intermission", Host.SceneName);
    }

    [Theory]
    [InlineData("speed", "Скорость не стабилизирована!")]
    [InlineData("hull", "КОРПУС РАЗРУШЕН!")]
    [InlineData("reactor", "ВЗРЫВ РЕАКТОРА!")]
    public void EachFailureShowsItsReasonOnGameOverAndRestartLoadsTheMenu(string failure, string reason)
    {
        var manager = Bridge();
        if (failure == "speed") manager.currentSpeed = 20000f;
        if (failure == "hull") { manager.durability = 0.01f; manager.baseDegradation = 0.2f; }
        if (failure == "reactor") { manager.coolantTemp = 119.9f; manager.tempRiseSpeed = 3f; manager.isTempRising = true; }
        Host.Run(14.5f);
        // At 14.5 s the speed case is expected to still be on the bridge while the hull and
        // reactor cases have already left, and by 15.1 s all three reach Game Over.
        Assert.Equal(failure == "speed", Host.SceneName == "main_1");
        Host.Run(0.6f);
        Assert.Equal("Game Over", Host.SceneName);
        // EndsWith is used because the reason follows other text on the screen.
        Assert.EndsWith(reason, Get<TextMeshProUGUI>("Reason").text);
        Click("Restart");
        Host.Run(0.02f);
        Assert.Equal("menu", Host.SceneName);
    }

    [Fact]
    public void ClickingTheBedReturnsToTheMenu()
    {
        Host.Load("intermission");
        Click("Bed");
        Host.Run(0.02f);
        Assert.Equal("menu", Host.SceneName);
    }

    [Fact]
    public void BoxesPutTheirItemInThePlayersHandsAndWithNoPlayerLogAnError()
    {
        Bridge();
        var holder = Get<PlayerItemHolder>("Player");
        Click("FuseBox");
        Assert.Equal(PlayerItemHolder.HeldItem.Fuse, holder.currentItem);
        Click("BoltBox");
        Assert.Equal(PlayerItemHolder.HeldItem.Bolt, holder.currentItem);
        // Once the Player is inactive, FindGameObjectWithTag no longer finds it, so the box logs
        // an error and the hands keep the bolt.
        Host.Find("Player").SetActive(false);
        Click("FuseBox");
        Assert.Equal(PlayerItemHolder.HeldItem.Bolt, holder.currentItem);
        Assert.Contains("ОШИБКА: Объект с тегом Player не найден в сцене!", log.ToString());
    }
}
