/*
 * A clickable puzzle button that plays a click sound, dips 0.05 units for 0.1 seconds and reports
 * itself to the ButtonPuzzle manager.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PuzzleButton : MonoBehaviour
{
    public ButtonPuzzle manager;
    [Header("Звук")]
    public AudioClip clickSound;
    private AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = false;
    }

    void OnMouseDown()
    {
        if (clickSound != null)
            audioSource.PlayOneShot(clickSound);

        transform.localPosition -= new Vector3(0, 0.05f, 0);
        // Each click schedules its own reset, so rapid clicks pair every dip with a matching rise.
        Invoke("ResetPosition", 0.1f);
        if (manager != null)
        {
            manager.ButtonPressed(gameObject);
        }
    }

    void ResetPosition()
    {
        transform.localPosition += new Vector3(0, 0.05f, 0);
    }
}
