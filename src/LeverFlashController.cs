/*
 * Runs the flash lever. A click drops the lever, fires a fading outdoor light flash with sounds,
 * asks an active monster to check the flash, and then raises the lever again. isProcessing blocks
 * new clicks until the lever is back up.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LeverFlashController : MonoBehaviour
{
    [Header("Ссылки")]
    public Transform leverModel;
    public Light outdoorLight;

    [Header("Настройки вращения")]
    public Vector3 verticalRotation = Vector3.zero;
    public Vector3 horizontalRotation = new Vector3(90, 0, 0);

    [Header("Настройки вспышки")]
    public float flashIntensity = 15f;
    public float flashDuration = 1.5f;

    [Header("Звуки")]
    public AudioClip leverClickSound;
    public AudioClip flashEnergySound;

    [Header("Настройки анимации")]
    public float dropSpeed = 10f;
    public float raiseSpeed = 2f;
    public float stayDownTime = 0.4f;

    private AudioSource audioSource;
    private bool isProcessing = false;

    public MonsterAI monster;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        if (outdoorLight != null) outdoorLight.enabled = false;
        if (leverModel != null) leverModel.localRotation = Quaternion.Euler(verticalRotation);
    }

    void OnMouseDown()
    {
        if (isProcessing) return;
        StartCoroutine(FullLeverSequence());
    }

    IEnumerator FullLeverSequence()
    {
        isProcessing = true;

        if (leverClickSound != null) audioSource.PlayOneShot(leverClickSound);

        // AnimateLever advances t by deltaTime × speed, so a move lasts about 1/speed seconds: 0.1
        // s down at dropSpeed 10 and 0.5 s up at raiseSpeed 2.
        yield return StartCoroutine(AnimateLever(horizontalRotation, dropSpeed));

        if (flashEnergySound != null) audioSource.PlayOneShot(flashEnergySound);
        // The flash starts without being yielded, so it keeps fading while the lever stays down
        // and rises. With defaults, the lever cycle ends after about 1 s, before the 1.5 s flash
        // finishes.
        StartCoroutine(FlashRoutine());

        if (monster != null && monster.gameObject.activeInHierarchy)
        {
            // The monster is checked once, at the moment the flash starts.
            monster.CheckLightFlash();
        }

        yield return new WaitForSeconds(stayDownTime);

        yield return StartCoroutine(AnimateLever(verticalRotation, raiseSpeed));

        isProcessing = false;
    }

    IEnumerator AnimateLever(Vector3 targetAngle, float speed)
    {
        Quaternion startRot = leverModel.localRotation;
        Quaternion endRot = Quaternion.Euler(targetAngle);
        float t = 0;
        while (t < 1f)
        {
            t += Time.deltaTime * speed;
            leverModel.localRotation = Quaternion.Slerp(startRot, endRot, t);
            yield return null;
        }
        leverModel.localRotation = endRot;
    }

    IEnumerator FlashRoutine()
    {
        if (outdoorLight == null) yield break;
        outdoorLight.enabled = true;
        outdoorLight.intensity = flashIntensity;
        float elapsed = 0;
        while (elapsed < flashDuration)
        {
            elapsed += Time.deltaTime;
            // Intensity falls linearly from flashIntensity to 0 over flashDuration; with the
            // defaults of 15 and 1.5 s, it is 7.5 after 0.75 s.
            outdoorLight.intensity = Mathf.Lerp(flashIntensity, 0, elapsed / flashDuration);
            yield return null;
        }
        outdoorLight.enabled = false;
    }
}
