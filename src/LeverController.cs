/*
 * Toggles a clamp lever on click and eases the lever model and clamp panel toward their target
 * rotation and position every frame. Wheel reads the panel position rather than isDown, so the
 * clamp only takes effect once the panel has nearly reached panelDownPos.
 */
using UnityEngine;

public class LeverController : MonoBehaviour
{
    [Header("Ссылки")]
    public Transform leverModel;
    public Transform clampPanel;

    [Header("Настройки рычага")]
    public Vector3 closedRotation = Vector3.zero;
    public Vector3 openedRotation = new Vector3(90, 0, 0);
    public float smoothSpeed = 7f;

    [Header("Настройки панели")]
    public Vector3 panelUpPos;
    public Vector3 panelDownPos;

    private bool isDown = false;

    public bool IsLeverDown => isDown;

    void Start()
    {
        // A zero panelUpPos is treated as unset, so the panel's starting local position becomes
        // its up position.
        if (clampPanel != null && panelUpPos == Vector3.zero)
        {
            panelUpPos = clampPanel.localPosition;
        }
    }

    void OnMouseDown()
    {
        isDown = !isDown;
        Debug.Log("Рычаг переключен! Зажим: " + (isDown ? "АКТИВЕН" : "СНЯТ"));
    }

    void Update()
    {
        Quaternion targetRot = Quaternion.Euler(isDown ? openedRotation : closedRotation);
        // Moving a frame-scaled fraction of the remaining gap each frame gives an ease-out that
        // approaches the target with no fixed end time.
        leverModel.localRotation = Quaternion.Slerp(leverModel.localRotation, targetRot, Time.deltaTime * smoothSpeed);

        if (clampPanel != null)
        {
            Vector3 targetPanelPos = isDown ? panelDownPos : panelUpPos;
            clampPanel.localPosition = Vector3.Lerp(clampPanel.localPosition, targetPanelPos, Time.deltaTime * smoothSpeed);
        }
    }
}
