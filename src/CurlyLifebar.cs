/*
 * A lifebar that shows its fill by shifting a UIPanel's clip offset, and that steps through
 * layered colors as bars are used up.
 */
using UnityEngine;

public class CurlyLifebar : Lifebar
{
	public UIPanel Panel;
	public float Width;

	public override void OnGameInitialize()
	{
		base.OnGameInitialize();
		if (Width != 0) 
		    Panel.baseClipRegion = new Vector4(0,0,Width,Background.height);
		else
		    Panel.baseClipRegion = new Vector4(0,0,Background.width,Background.height);
	}
	
	public override void SetValue(float value)
	{
		float clampValue = value < 1 ? value : 1;	
		// With a clip width of 200 and a value of 0.25, the offset is 50 - 200 = -150. A full
		// value gives 0.
		float newValue = clampValue * Panel.baseClipRegion.z - Panel.baseClipRegion.z;
		Panel.clipOffset = new Vector2(newValue,0);
		base.SetValue(newValue);
	}
	
	public override bool ChangeColor() 
	{
		if (mIndex <= 0)
			return false;
		
		mIndex--;

		// While lower layers remain, the background takes the next color down. On the last layer,
		// only the foreground changes.
		if (mIndex >= 1) 
		{
			Background.color = colors[mIndex - 1];
			Foreground.color = colors[mIndex];
		}
		else
		{
			Foreground.color = colors[0];
		}	
		return true;
	}
}
