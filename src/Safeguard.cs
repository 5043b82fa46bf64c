/*
 * Pickup with no data of its own that reports its item type as Safeguard.
 */
using UnityEngine;

public class Safeguard : Item
{
    public override ItemType GetItemType()
    {
        return ItemType.Safeguard;
    }
}
