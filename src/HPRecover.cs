/*
 * Pickup that holds a percent value and reports its item type as HPRecover.
 */
using UnityEngine;

public class HPRecover : Item
{
    public float percent;

    public override ItemType GetItemType()
    {
        return ItemType.HPRecover;
    }
}
