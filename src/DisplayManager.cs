/*
 * Mirrors GameManager's state onto TextMeshPro readouts each frame while the dashboard fuses are
 * intact. Power is compared with the previous frame's value, so the text objects are shown or
 * hidden, and a message logged, only when power changes. While unpowered, the hidden texts keep
 * their last values.
 */
using UnityEngine;
using TMPro;

public class DisplayManager : MonoBehaviour
{
    [Header("Ссылки на данные")]
    public GameManager statusManager;

    [Header("Объекты текста (TextMeshPro)")]
    public TextMeshPro speedText;
    public TextMeshPro durabilityText;
    public TextMeshPro coolantText;
    public TextMeshPro targetRangeText;
    public TextMeshPro statusAlertText;

    /// <summary>
    /// Starts true because the texts are assumed visible in the scene; if the dashboard is already
    /// dead on the first frame, they are hidden then.
    /// </summary>
    private bool lastPowerState = true;

    void Update()
    {
        if (statusManager == null) return;

        bool currentPowerState = statusManager.IsDashboardFunctional();

        if (currentPowerState != lastPowerState)
        {
            ToggleAllTexts(currentPowerState);
            lastPowerState = currentPowerState;
        }

        if (currentPowerState)
        {
            UpdateDisplays();
        }
    }

    void UpdateDisplays()
    {
        speedText.text = $"SPEED\n{statusManager.currentSpeed:F0}";
        int roundedDurability = Mathf.RoundToInt(statusManager.durability);
        durabilityText.text = $"КОРПУС\n{roundedDurability}%";
        coolantText.text = $"TEMP\n{statusManager.coolantTemp:F1}°C";
        targetRangeText.text = $"GOAL\n{statusManager.minTargetSpeed:F0}-{statusManager.maxTargetSpeed:F0}";

        // Overheat outranks low integrity, which triggers below 30; at durability 29.6 the hull
        // readout rounds to 30% yet still warns.
        if (statusManager.isTempRising) statusAlertText.text = "<color=red>OVERHEAT</color>";
        else if (statusManager.durability < 30f) statusAlertText.text = "<color=yellow>INTEGRITY LOW</color>";
        else statusAlertText.text = "<color=green>OK</color>";
    }

    void ToggleAllTexts(bool state)
    {
        if (speedText) speedText.gameObject.SetActive(state);
        if (durabilityText) durabilityText.gameObject.SetActive(state);
        if (coolantText) coolantText.gameObject.SetActive(state);
        if (targetRangeText) targetRangeText.gameObject.SetActive(state);
        if (statusAlertText) statusAlertText.gameObject.SetActive(state);

        if (!state) Debug.Log("<color=red>ПИТАНИЕ ПАНЕЛИ ПОТЕРЯНО</color>");
        else Debug.Log("<color=cyan>ПИТАНИЕ ПАНЕЛИ ВОССТАНОВЛЕНО</color>");
    }
}
