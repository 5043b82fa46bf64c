// Stand-in for the Bugly crash-report SDK: Initializing calls BuglyInit.Init() at start; there is
// no crash service here, so it does nothing.
public static class BuglyInit
{
    public static void Init()
    {
    }
}
