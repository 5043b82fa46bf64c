/*
 * Logging facade: joins its arguments and hands them to the engine's Debug log.
 */
using UnityEngine;

public static class KXDebug
{
	public enum Module
	{
		Common,
	}

	public static bool Enabled = true;

	public static void Log(params object[] a)
	{
		if (Enabled)
		{
			Debug.Log(Join(a));
		}
	}

	public static void LogError(params object[] a)
	{
		if (Enabled)
		{
			Debug.LogError(Join(a));
		}
	}

	public static void LogWarning(Module m, params object[] a)
	{
		if (Enabled)
		{
			Debug.LogWarning("[" + m + "] " + Join(a));
		}
	}

	private static string Join(object[] a)
	{
		if (a == null)
		{
			return "null";
		}
		return string.Concat(a);
	}
}
