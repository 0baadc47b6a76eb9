/*
 * Runs the ship simulation each frame. Speed must stay inside a random target band, hull
 * durability drains with speed and drains faster while the wheel is clamped, coolant overheats
 * during random heat events, and a mission timer counts down to a win. Timed repeating calls add
 * random hazards: heat events that start the ButtonPuzzle code, monster spawns and blown fuses.
 * Wheel feeds speed through UpdateSpeedFromWheel, ButtonPuzzle ends heat events through
 * FixCoolant, and DisplayManager reads the public fields. Losing writes the reason to GameData and
 * loads the game-over scene.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [Header("Параметры скорости")]
    public float currentSpeed = 10000f;
    public float minTargetSpeed;
    public float maxTargetSpeed;
    /// <summary>
    /// Seconds spent continuously outside the target band; it is reset whenever speed returns
    /// inside.
    /// </summary>
    private float outOfRangeTimer;

    [Header("Параметры прочности")]
    public float durability = 100f;
    public float baseDegradation = 0.2f;
    /// <summary>
    /// Multiplies clamp damage; it grows while the wheel is clamped and eases back to 1 when
    /// released.
    /// </summary>
    private float leverHeatupFactor = 1f;

    // Новая логика болтов по шагам
    private float nextBoltThreshold = 84f; 

    [Header("Параметры хладагента")]
    public float coolantTemp = 60f;
    public float tempRiseSpeed = 3f;
    public bool isTempRising = false;

    [Header("Предохранители")]
    public List<BrokenFuse> dashboardFuses = new List<BrokenFuse>();
    public List<BrokenFuse> coolantFuses = new List<BrokenFuse>();
    public float fuseBreakChance = 0.25f;
    public float monsterSpawnChance = 0.3f;

    /// <summary>
    /// Bolts still in place; DropRandomBolt moves one to fallenBolts and RegisterBoltRepaired moves
    /// it back.
    /// </summary>
    public List<BoltLogic> activeBolts = new List<BoltLogic>();
    private List<BoltLogic> fallenBolts = new List<BoltLogic>();

    [Header("Монстр")]
    public MonsterAI monster;

    [Header("Таймер миссии")]
    public float missionTimer = 180f;
    public bool isMissionActive = true;

    [Header("Ссылки")]
    public Wheel shipWheel;
    public ButtonPuzzle puzzleManager;

    [Header("Настройки тревоги")]
    public AudioSource alarmSource;
    public float alarmDurabilityThreshold = 30f;

    void Start()
    {
        GenerateNewSpeedRange();
        // Methods are named as strings, so renaming any of these four stops its schedule without a
        // compile error. The arguments are first delay and repeat interval in seconds, so heat
        // checks run at 15 s, 40 s, 65 s and so on.
        InvokeRepeating("LogStatus", 1f, 1f);
        InvokeRepeating("TryStartHeatEvent", 15f, 25f);
        InvokeRepeating("TrySpawnMonster", 20f, 40f);
        InvokeRepeating("TryBreakFuse", 30f, 35f);
    }

    void Update()
    {
        HandleSpeedLogic();
        HandleDurabilityLogic();
        HandleCoolantLogic();
        HandleMissionTimer();
        HandleAlarmLogic();
    }

    void HandleAlarmLogic()
    {
        if (alarmSource == null) return;

        bool criticalDurability = durability < alarmDurabilityThreshold;
        bool criticalTemp = isTempRising;

        if (criticalDurability || criticalTemp)
        {
            // The isPlaying checks make the alarm start, stop and log only on a change of state,
            // not every frame.
            if (!alarmSource.isPlaying)
            {
                alarmSource.Play();
                Debug.Log("<color=red>ТРЕВОГА: Системы корабля в критическом состоянии!</color>");
            }
        }
        else
        {
            if (alarmSource.isPlaying)
            {
                alarmSource.Stop();
                Debug.Log("<color=green>ТРЕВОГА СНЯТА</color>");
            }
        }
    }

    void HandleMissionTimer()
    {
        if (!isMissionActive) return;

        // WinMission runs on the first frame after the timer reaches zero; clearing
        // isMissionActive keeps it from running again.
        if (missionTimer > 0)
        {
            missionTimer -= Time.deltaTime;
        }
        else
        {
            missionTimer = 0;
            isMissionActive = false;
            WinMission();
        }
    }

    void TryBreakFuse()
    {
        if (Random.value < fuseBreakChance)
        {
            // Only currently repaired fuses from both groups are candidates; if every fuse is
            // already broken, nothing happens.
            List<BrokenFuse> allWorking = new List<BrokenFuse>();
            allWorking.AddRange(dashboardFuses.Where(f => f.isRepaired));
            allWorking.AddRange(coolantFuses.Where(f => f.isRepaired));

            if (allWorking.Count > 0)
            {
                int index = Random.Range(0, allWorking.Count);
                allWorking[index].Break();
                Debug.LogWarning("<color=red>ВНИМАНИЕ: Выбит предохранитель!</color>");
            }
        }
    }

    public bool IsDashboardFunctional()
    {
        // All is true for an empty list, so a group with no fuses counts as powered.
        return dashboardFuses.All(f => f.isRepaired);
    }

    public bool IsCoolantSystemFunctional()
    {
        return coolantFuses.All(f => f.isRepaired);
    }

    void HandleSpeedLogic()
    {
        if (currentSpeed < minTargetSpeed || currentSpeed > maxTargetSpeed)
        {
            outOfRangeTimer += Time.deltaTime;
            // Fifteen seconds in a row below min or above max end the game; any frame inside the
            // band restarts the count.
            if (outOfRangeTimer >= 15f) GameOver("Скорость не стабилизирована!");
        }
        else
        {
            outOfRangeTimer = 0f;
        }
    }

    void HandleDurabilityLogic()
    {
        bool isClamped = shipWheel != null && shipWheel.IsPhysicallyClamped();
        // Wear scales linearly with speed: the factor is 1 at 10000, 0.5 at 5000, and the hull
        // stops wearing at 0.
        float speedFactor = currentSpeed / 10000f; 
        float mechanicalTrauma = 1f;
        
        if (isClamped)
        {
            leverHeatupFactor += Time.deltaTime * 0.15f;
            // Clamping costs at least five times normal wear and rises by 0.75 per second held.
            // After 4 s the factor is 1.6 and the trauma 8, so at speed 10000 the hull loses 1.6
            // per second instead of 0.2.
            mechanicalTrauma = 5f * leverHeatupFactor;
        }
        else
        {
            // Decays toward 1 at one unit per second, so a quick re-clamp resumes from a raised
            // factor.
            leverHeatupFactor = Mathf.MoveTowards(leverHeatupFactor, 1f, Time.deltaTime);
        }

        float totalDamage = baseDegradation * speedFactor * mechanicalTrauma * Time.deltaTime;
        durability -= totalDamage;
        
        // Проверка падения болтов по шагам в 16 единиц, начиная с 84
        if (durability <= nextBoltThreshold)
        {
            DropRandomBolt();
            nextBoltThreshold -= 16f; // Следующий порог при 68, затем 52, 36, 20 и 4
        }
        
        if (durability <= 0) GameOver("КОРПУС РАЗРУШЕН!");
    }

    void HandleCoolantLogic()
    {
        if (isTempRising)
        {
            coolantTemp += tempRiseSpeed * Time.deltaTime;
            // At the default 3 °C per second, the temperature climbs from 60 to 120 in 20 seconds,
            // which is the window for entering the button code.
            if (coolantTemp >= 120f) GameOver("ВЗРЫВ РЕАКТОРА!");
        }
    }

    public void FixCoolant()
    {
        // Repeats ButtonPuzzle's fuse check, so any caller is refused while the coolant fuses are
        // blown.
        if (!IsCoolantSystemFunctional())
        {
            Debug.Log("<color=orange>Кнопки охлаждения обесточены! Проверьте предохранители хладагента.</color>");
            return;
        }

        isTempRising = false;
        coolantTemp = 60f;
        Debug.Log("<color=green>Охлаждение восстановлено!</color>");
    }

    void LogStatus()
    {
        if (!IsDashboardFunctional())
        {
            Debug.Log("<color=black>ЭКРАН ПОГАС: Проверьте предохранители на панели!</color>");
            return;
        }

        // Prints only when something is critical, and never while the dashboard fuses are broken.
        if (durability < 35f || coolantTemp > 100f || isTempRising)
        {
            Debug.Log($"[S]: {currentSpeed:F0} | [D]: {durability:F1}% | [T]: {coolantTemp:F1}°C");
        }
    }

    void TrySpawnMonster()
    {
        // activeSelf serves as the already-present test; a spawned monster stays active until a
        // flash sends it off.
        if (monster == null || monster.gameObject.activeSelf) return;
        if (Random.value < monsterSpawnChance)
        {
            monster.SpawnMonster();
            Debug.LogWarning("<color=purple>ЧТО-ТО ПРОБРАЛОСЬ НА БОРТ...</color>");
        }
    }

    public void AddDurability(float amount)
    {
        // Capped at 100. The threshold climbs at most one 16-point step per call: with the
        // threshold at 52, repairing to 75 raises it to 68, and a jump to 90 still raises it only
        // to 68.
        durability = Mathf.Min(durability + amount, 100f);
        // При починке обновляем порог следующего падения болта
        if (durability > nextBoltThreshold + 16f) nextBoltThreshold += 16f;
    }

    private void DropRandomBolt()
    {
        if (activeBolts.Count > 0)
        {
            // Integer Random.Range excludes the upper bound, so any list index can be picked. With
            // no bolts left nothing drops, but the caller still lowers the threshold.
            int index = Random.Range(0, activeBolts.Count);
            BoltLogic bolt = activeBolts[index];
            bolt.TriggerUnscrew();
            fallenBolts.Add(bolt);
            activeBolts.RemoveAt(index);
        }
    }

    public void RegisterBoltRepaired(BoltLogic bolt)
    {
        // Bolts not in fallenBolts are ignored, so repeated calls cannot duplicate entries in
        // activeBolts.
        if (fallenBolts.Contains(bolt))
        {
            fallenBolts.Remove(bolt);
            activeBolts.Add(bolt);
        }
    }

    void TryStartHeatEvent()
    {
        if (isTempRising) return;
        // A value above 0.6 gives about a 40% chance per check; no new event starts while one is
        // running.
        if (Random.value > 0.6f)
        {
            isTempRising = true;
            if (puzzleManager != null) puzzleManager.GenerateNewSequence();
        }
    }

    public void UpdateSpeedFromWheel(float delta)
    {
        // Wheel calls this each frame with its angle change in degrees: each degree adds 45, and a
        // drag removes 60 per second. Holding the wheel at 250 degrees per second gains about
        // 11250 per second, and unwinding at 120 degrees per second removes about 5400 per second.
        currentSpeed += delta * 45f;
        currentSpeed -= 60f * Time.deltaTime;
        currentSpeed = Mathf.Clamp(currentSpeed, 0, 20000f);
    }

    private void GenerateNewSpeedRange()
    {
        float rawMin = Random.Range(5000f, 8000f);
        float rawMax = Random.Range(12000f, 15000f);
        // Rounds to the nearest 500: a raw minimum of 6730 gives 13.46, which rounds to 13, so the
        // minimum is 6500.
        minTargetSpeed = Mathf.Round(rawMin / 500f) * 500f;
        maxTargetSpeed = Mathf.Round(rawMax / 500f) * 500f;
        Debug.Log($"<color=cyan>Новая цель: {minTargetSpeed} - {maxTargetSpeed}</color>");
    }

    void WinMission()
    {
        if (alarmSource != null) alarmSource.Stop();
        Debug.Log("<color=cyan>МИССИЯ ВЫПОЛНЕНА</color>");
        SceneManager.LoadScene("intermission");
    }

    void GameOver(string reason)
    {
        if (alarmSource != null) alarmSource.Stop();
        // GameOverUI shows this text in the Game Over scene.
        GameData.FinalReason = "КРИТИЧЕСКИЙ СБОЙ: " + reason;
        Time.timeScale = 1f;
        SceneManager.LoadScene("Game Over");
    }
}
