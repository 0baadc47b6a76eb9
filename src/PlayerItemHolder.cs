using UnityEngine;

/// <summary>
/// What the player carries: one item at a time. ItemSource fills the hands; BoltLogic and BrokenFuse
/// empty them when the item is used.
/// </summary>
public class PlayerItemHolder : MonoBehaviour
{
    public enum HeldItem { None, Bolt, Fuse }

    public HeldItem currentItem = HeldItem.None;

    public void PickupItem(HeldItem item)
    {
        currentItem = item;
        Debug.Log("В руках: " + item);
    }
}
