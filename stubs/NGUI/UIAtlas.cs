// NGUI stand-in: UIAtlas, a list of sprite entries looked up by name (no texture behind it).
using System.Collections.Generic;

public class UIAtlas
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData sd in spriteList)
			if (sd.name == name) return sd;
		return null;
	}
}
