/*
 * Models the ship wheel. Holding the mouse on it spins it at rotationSpeed degrees per second, and
 * releasing lets it unwind at returnSpeed back to zero. Each frame its angle change goes to
 * GameManager.UpdateSpeedFromWheel, and its looping sound plays only while the angle moves. While
 * the lever's clamp panel is down, the wheel cannot be grabbed and its angle stays frozen.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Wheel : MonoBehaviour
{
    public LeverController lever;
    public GameManager statusManager;
    public float rotationSpeed = 250f;
    public float returnSpeed = 120f;
    public float clampThreshold = 0.05f;

    [Header("Звук")]
    public AudioClip rotationSound;
    private AudioSource audioSource;

    private float currentAngle = 0f;
    private Quaternion initialRotation;
    private bool isPressed = false;

    void Start()
    {
        initialRotation = transform.rotation;
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = rotationSound;
        audioSource.loop = true;
        audioSource.playOnAwake = false;
    }

    public bool IsPhysicallyClamped()
    {
        if (lever == null || lever.clampPanel == null) return false;
        // Uses the panel's actual position, so the clamp engages only once the easing panel is
        // within clampThreshold of panelDownPos, not when the lever is clicked.
        return Vector3.Distance(lever.clampPanel.localPosition, lever.panelDownPos) < clampThreshold;
    }

    void OnMouseDown()
    {
        if (!IsPhysicallyClamped()) isPressed = true;
    }

    void OnMouseUp()
    {
        isPressed = false;
    }

    void Update()
    {
        float previousAngle = currentAngle;

        if (IsPhysicallyClamped())
        {
            isPressed = false;
        }
        else
        {
            if (isPressed) currentAngle += rotationSpeed * Time.deltaTime;
            else if (currentAngle > 0) 
            {
                currentAngle -= returnSpeed * Time.deltaTime;
                // Unwinding returns exactly the degrees gained, so a released spin takes back its
                // speed; only a clamp that freezes the angle keeps the gain, apart from drag and
                // the speed limits.
                if (currentAngle < 0) currentAngle = 0;
            }
        }

        transform.rotation = initialRotation * Quaternion.Euler(0, currentAngle, 0);

        // Логика звука: играет только при изменении угла
        if (Mathf.Abs(currentAngle - previousAngle) > 0.001f)
        {
            if (!audioSource.isPlaying) audioSource.Play();
        }
        else
        {
            if (audioSource.isPlaying) audioSource.Stop();
        }

        if (statusManager != null)
        {
            statusManager.UpdateSpeedFromWheel(currentAngle - previousAngle);
        }
    }
}
