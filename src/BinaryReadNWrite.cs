/*
 * Reads the battle's data files (level files Scenes/Ep###.a, boss skill sets
 * EnemySkillSet/*.json) by their path under the streaming assets folder.
 */
using System.IO;
using UnityEngine;

public class BinaryReadNWrite
{
	/// <summary>
	/// Returns the whole file as text, or null when it does not exist.
	/// </summary>
	public static string ReadAsString(string path)
	{
		string filePath = Path.Combine(Application.streamingAssetsPath, path);
		if (!File.Exists(filePath))
		{
			return null;
		}
		return File.ReadAllText(filePath);
	}
}
