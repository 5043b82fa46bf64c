/*
 * Timed buff holding a duration; subclasses override Name.
 */
using UnityEngine;

public class BaseBuff
{
    public float Duration;

    public virtual string Name()
    {
        return "BaseBuff";
    }
}
