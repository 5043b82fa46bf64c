/*
 * Pickup that holds a gem amount and reports its item type as Gem.
 */
using UnityEngine;

public class Gem : Item
{
    public int gemValue;

    public override ItemType GetItemType()
    {
        return ItemType.Gem;
    }
}
