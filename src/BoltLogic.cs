/*
 * Controls a bolt that can be unscrewed by an outside call to TriggerUnscrew and later screwed
 * back in by clicking it. Unscrewing spins and backs the visual out, hands it to physics so it
 * drops, then hides it and shows the ghost marker. Screwing in needs the player to hold a Bolt
 * item, which it consumes; it then reports durability and the repair to the game manager and plays
 * the reverse animation. The isProcessing flag keeps the two coroutines from overlapping, and
 * isExtracted decides which one is allowed.
 */
using UnityEngine;
using System.Collections;

public class BoltLogic : MonoBehaviour {
    [Header("Связь с системой")]
    public GameManager statusManager;

    [Header("Ссылки на объекты")]
    public GameObject boltVisual;
    public GameObject ghostVisual;
    public bool isReverseOrientation;

    [Header("Настройки")]
    public float animationSpeed = 600f;
    public float moveDistance = 0.3f;
    public float duration = 1.0f;

    public bool isExtracted = false;
    private bool isProcessing = false;
    private Vector3 initialLocalPos;
    private Quaternion initialLocalRot;
    private Rigidbody rb;

    void Start() {
        if (boltVisual != null) {
            rb = boltVisual.GetComponent<Rigidbody>();
            initialLocalPos = boltVisual.transform.localPosition;
            initialLocalRot = boltVisual.transform.localRotation;
        }
        if (rb != null) rb.isKinematic = true;
        if (ghostVisual != null) ghostVisual.SetActive(false);
    }

    void OnMouseDown() {
        // Clicks are ignored while either animation is still running.
        if (isProcessing) return;
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null) return;
        PlayerItemHolder holder = player.GetComponent<PlayerItemHolder>();

        // Screw-in only happens once the bolt has been extracted and the player holds a bolt; the
        // held item is cleared before the animation starts.
        if (isExtracted && holder != null && holder.currentItem == PlayerItemHolder.HeldItem.Bolt) {
            if (ghostVisual != null) ghostVisual.SetActive(false);
            holder.PickupItem(PlayerItemHolder.HeldItem.None);
            StartCoroutine(ScrewIn());
        }
    }

    public void TriggerUnscrew() {
        if (!isExtracted && !isProcessing) {
            StartCoroutine(UnscrewAndHide());
        }
    }

    private IEnumerator UnscrewAndHide() {
        isProcessing = true;
        float elapsed = 0f;
        // Speed is distance over duration, so with 0.3 and 1.0 the bolt backs out about 0.3 units
        // while turning roughly 600 degrees.
        while (elapsed < duration) {
            boltVisual.transform.Rotate(Vector3.forward * animationSpeed * Time.deltaTime);
            boltVisual.transform.Translate(Vector3.back * (moveDistance / duration) * Time.deltaTime, Space.Self);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // The bolt becomes a physics body and gets an impulse along its negative local forward so
        // it pops out and falls.
        if (rb != null) {
            rb.isKinematic = false;
            rb.useGravity = true;
            rb.AddForce(-boltVisual.transform.forward * 2f, ForceMode.Impulse);
        }

        // Gives the bolt 1.5 seconds to fall before it is hidden.
        yield return new WaitForSeconds(1.5f);

        isExtracted = true;
        boltVisual.SetActive(false);
        if (ghostVisual != null) ghostVisual.SetActive(true);
        // Making the body kinematic again keeps it from falling when ScrewIn reactivates it.
        if (rb != null) { rb.isKinematic = true; rb.useGravity = false; }
        isProcessing = false;
    }

    private IEnumerator ScrewIn() {
        isProcessing = true;

        // The manager is notified at the start, before the screw-in animation plays.
        if (statusManager != null) {
            statusManager.AddDurability(15f); // Прибавка прочности
            statusManager.RegisterBoltRepaired(this); // Регистрация в системе состояний
        }

        Vector3 direction = isReverseOrientation ? Vector3.forward : Vector3.back;
        boltVisual.transform.localPosition = initialLocalPos + (direction * moveDistance);
        boltVisual.transform.localRotation = initialLocalRot;
        boltVisual.SetActive(true);
        isExtracted = false;

        // Waits one frame after reactivation before the motion loop begins.
        yield return null;

        float elapsed = 0f;
        while (elapsed < duration) {
            boltVisual.transform.Rotate(-Vector3.forward * animationSpeed * Time.deltaTime);
            boltVisual.transform.Translate(Vector3.forward * (moveDistance / duration) * Time.deltaTime, Space.Self);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Snaps to the stored pose, because the summed frame steps rarely land exactly on it.
        boltVisual.transform.localPosition = initialLocalPos;
        boltVisual.transform.localRotation = initialLocalRot;
        isProcessing = false;
    }
}
