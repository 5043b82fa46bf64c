// NGUI stand-in (renderer UI kit): UIRect, the base of widgets and panels. Nothing is drawn;
// a rect keeps its alpha for the tweens and the code that set it.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}
