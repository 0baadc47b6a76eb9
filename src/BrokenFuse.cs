/*
 * Models a fuse that starts repaired and is broken by an outside call to Break, which turns on the
 * sparks and a looping 3D spark sound. Clicking the broken fuse while holding a Fuse item repairs
 * it, stops the effects and clears the held item.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BrokenFuse : MonoBehaviour
{
    [Header("Эффекты")]
    public GameObject sparks;

    [Header("Состояние")]
    public bool isRepaired = true;

    [Header("Звук")]
    public AudioClip sparkSound;
    private AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = sparkSound;
        audioSource.loop = true;
        audioSource.playOnAwake = false;

        // A value of 1 makes the sound fully 3D, so it fades with distance from the fuse.
        audioSource.spatialBlend = 1f;

        if (sparks != null) sparks.SetActive(false);
    }

    public void Break()
    {
        isRepaired = false;

        if (sparks != null)
        {
            sparks.SetActive(true);
        }
        else
        {
            Debug.LogError("ОШИБКА: Поле Sparks не назначено в Инспекторе!");
        }

        // The sound is only started when it is not already playing, so calling Break again does
        // not restart the loop.
        if (sparkSound != null && !audioSource.isPlaying)
        {
            audioSource.Play();
        }

        Debug.Log("Предохранитель перегорел! Появились искры и звук.");
    }

    void OnMouseDown()
    {
        // Clicking a working fuse does nothing.
        if (isRepaired) return;

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            PlayerItemHolder holder = player.GetComponent<PlayerItemHolder>();
            if (holder != null && holder.currentItem == PlayerItemHolder.HeldItem.Fuse)
            {
                // Repair runs first, and only then is the fuse item removed from the player.
                Repair();

                holder.PickupItem(PlayerItemHolder.HeldItem.None);
            }
            else
            {
                Debug.Log("Нужен предохранитель, чтобы заменить этот!");
            }
        }
    }

    void Repair()
    {
        isRepaired = true;

        if (sparks != null) sparks.SetActive(false);

        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

        Debug.Log("Предохранитель заменен, искры прекратились!");
    }
}
