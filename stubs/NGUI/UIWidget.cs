// NGUI stand-in: UIWidget keeps colour, alpha, depth and size; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int depth;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Snaps the size to the widget's content; a widget with no content keeps its size.
	public virtual void MakePixelPerfect() { }
}
