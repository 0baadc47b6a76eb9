/*
 * Drives a monster that, once spawned, walks straight toward the player on the horizontal plane
 * with a looping sound that grows louder as it closes in. SpawnMonster resets it and activates it
 * at the spawn point. CheckLightFlash, called by the flash lever, deactivates it only when it is
 * farther than safeDistance from the player.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MonsterAI : MonoBehaviour
{
    [Header("Настройки спавна")]
    public Transform spawnPoint;
    [Header("Настройки движения")]
    public Transform playerTransform;
    public float moveSpeed = 1.5f;
    public float stopDistance = 2f;
    public Vector3 rotationOffset = new Vector3(0f, 0f, 0f);
    
    [Header("Настройки света")]
    public float safeDistance = 7f;

    [Header("Звук приближения")]
    public AudioClip ambientSound;
    public float maxVolume = 1f;
    public float minDistance = 2f;
    public float maxDistance = 15f;

    private AudioSource audioSource;
    private bool isHunting = false;
    private bool isSpooked = false;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // The sound is set up once as a looping 3D source with linear falloff; later edits to
        // minDistance or maxDistance reach the volume curve but not the source.
        audioSource.clip = ambientSound;
        audioSource.loop = true;
        audioSource.playOnAwake = false;
        audioSource.spatialBlend = 1f;
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        audioSource.minDistance = minDistance;
        audioSource.maxDistance = maxDistance;
    }

    public void SpawnMonster()
    {
        if (spawnPoint != null)
        {
            transform.position = spawnPoint.position;
            transform.rotation = spawnPoint.rotation;
        }

        isSpooked = false;
        isHunting = true;
        // Activation comes before any audio use, so if the object starts inactive, Awake has
        // already set audioSource by the time Play is called.
        gameObject.SetActive(true);

        if (ambientSound != null)
        {
            audioSource.volume = 0;
            audioSource.Play();
        }
    }

    void Update()
    {
        // Any of these conditions silences the loop and halts movement for the frame.
        if (!isHunting || isSpooked || playerTransform == null)
        {
            if (audioSource.isPlaying) audioSource.Stop();
            return;
        }

        float distance = Vector3.Distance(transform.position, playerTransform.position);
        
        if (distance > stopDistance)
        {
            Vector3 direction = (playerTransform.position - transform.position).normalized;
            // Because the direction is normalized before y is dropped, the monster moves slower
            // than moveSpeed when the player is above or below it.
            direction.y = 0; 
            transform.position += direction * moveSpeed * Time.deltaTime;

            transform.rotation = Quaternion.LookRotation(direction) * Quaternion.Euler(rotationOffset);
        }

        UpdateVolume(distance);
    }

    void UpdateVolume(float distance)
    {
        // This is a reversed InverseLerp: 0 at maxDistance or farther and 1 at minDistance or
        // closer, so with defaults a distance of 8.5 gives 0.5. It scales on top of the source's
        // own rolloff.
        float volume = Mathf.InverseLerp(maxDistance, minDistance, distance);
        audioSource.volume = volume * maxVolume;
    }

    public void CheckLightFlash()
    {
        if (!gameObject.activeInHierarchy || isSpooked) return;

        float distance = Vector3.Distance(transform.position, playerTransform.position);
        // Only a distant monster is scared off; within 7 units by default, the flash has no effect
        // and the hunt continues.
        if (distance > safeDistance)
        {
            isSpooked = true;
            isHunting = false;
            audioSource.Stop();
            gameObject.SetActive(false);
        }
    }
}
