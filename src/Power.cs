/*
 * Pickup with a Max flag that reports its item type as Power.
 */
using UnityEngine;

public class Power : Item
{
    public bool Max;
      
    public override ItemType GetItemType()
    {
        return ItemType.Power;
    }
}
