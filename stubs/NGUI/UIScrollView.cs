// NGUI stand-in: UIScrollView keeps the drag amount it was scrolled to (0..1 on each axis).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public Vector2 dragAmount;

	public void SetDragAmount(float x, float y, bool updateScrollbars = false)
	{
		dragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
	}
}
