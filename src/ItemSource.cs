/*
 * Clicking this object hands its configured item to the PlayerItemHolder on the object tagged
 * Player, logging an error if either is missing.
 */
using UnityEngine;

public class ItemSource : MonoBehaviour
{
    public PlayerItemHolder.HeldItem itemToGive;

    void OnMouseDown()
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        
        if (playerObj == null) 
        {
            Debug.LogError("ОШИБКА: Объект с тегом Player не найден в сцене!");
            return;
        }

        PlayerItemHolder holder = playerObj.GetComponent<PlayerItemHolder>();
        if (holder != null)
        {
            holder.PickupItem(itemToGive);
        }
        else 
        {
            Debug.LogError("ОШИБКА: На игроке не найден скрипт PlayerItemHolder!");
        }
    }
}
