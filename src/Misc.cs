/// <summary>
/// Small helpers.
/// </summary>
public static class Misc
{
    /// <summary>
    /// True when flags has the bit(s) of flag set.
    /// </summary>
    public static bool FlagAnd(int flags, int flag)
    {
        return (flags & flag) == flag;
    }
}
