/*
 * Swings a cabinet door between two local Euler rotations when it is clicked, easing toward the
 * target every frame. While the door is open, it closes on its own once the player turns far
 * enough away from it.
 */
using UnityEngine;

public class CabinetDoor : MonoBehaviour
{
    [Header("Состояние")]
    public bool isOpen = false;
    
    [Header("Настройки вращения")]
    public Vector3 closedRotation = new Vector3(0f, 180f, 0f);      
    public Vector3 openedRotation = new Vector3(0f, 180f, 90f);     
    public float smoothSpeed = 5f;
    private Quaternion targetRotation;
    
    public Transform player; 
    /// <summary>
    /// A dot product above this counts as looking; -0.6 lets the player turn up to about 127
    /// degrees away before the door closes.
    /// </summary>
    public float viewThreshold = -0.6f;

    void Start()
    {
        // Snaps to the starting pose so the door does not swing when the scene loads.
        targetRotation = Quaternion.Euler(isOpen ? openedRotation : closedRotation);
        
        transform.localRotation = targetRotation;

        if (player == null)
        {
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
            if (playerObj != null) player = playerObj.transform;
        }
    }

    void OnMouseDown()
    {
        isOpen = !isOpen;
        UpdateTarget();
    }

    void Update()
    {
        if (isOpen && player != null)
        {
            if (!IsPlayerLookingAtMe())
            {
                isOpen = false;
                UpdateTarget();
                Debug.Log("Игрок отвернулся, дверь закрывается");
            }
        }

        // Slerp with a factor of deltaTime times speed gives easing, about 8 percent of the
        // remaining angle per frame at 60 fps with a speed of 5.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, Time.deltaTime * smoothSpeed);
    }

    void UpdateTarget()
    {
        targetRotation = Quaternion.Euler(isOpen ? openedRotation : closedRotation);
    }

    bool IsPlayerLookingAtMe()
    {
        if (player == null) return false;

        // Heights are flattened so that looking up or down does not change the result.
        Vector3 playerPosFlat = new Vector3(player.position.x, 0, player.position.z);
        Vector3 cabinetPosFlat = new Vector3(transform.position.x, 0, transform.position.z);

        // If the player stands right over the cabinet, this becomes a zero vector, the dot is 0,
        // and the door stays open.
        Vector3 dirToCabinet = (cabinetPosFlat - playerPosFlat).normalized;

        Vector3 playerFwdFlat = player.forward;
        playerFwdFlat.y = 0;
        playerFwdFlat.Normalize();

        float dot = Vector3.Dot(playerFwdFlat, dirToCabinet);
        return dot > viewThreshold;
    }
}
