/// <summary>
/// 和string相关的小工具
/// </summary>
public class StringUtil
{
    public StringUtil()
    {
    }
    /// <summary>
    /// Returns true for null, empty or whitespace-only text, so "  " gives true while " a " gives
    /// false.
    /// </summary>
    public static bool IsNull(string text)
    {
        if (text != null)
        {
            if (text.Trim().Equals(string.Empty) || text.Length == 0)
            {
                return true;
            }
            return false;
        }
        else
        {
            return true;
        }
    }
}
