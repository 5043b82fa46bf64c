/*
 * Pickup with no data of its own that reports its item type as Bomb.
 */
using UnityEngine;

public class Bomb : Item
{
    public override ItemType GetItemType()
    {
        return ItemType.Bomb;
    }
}
