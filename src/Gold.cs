/*
 * Pickup that holds a gold amount and reports its item type as Gold.
 */
using UnityEngine;

public class Gold : Item
{
    public int goldValue;

    void Start()
    {
    }

    public override ItemType GetItemType()
    {
        return ItemType.Gold;
    }
}
