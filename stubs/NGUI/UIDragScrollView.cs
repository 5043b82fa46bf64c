// NGUI stand-in: UIDragScrollView (with the project's listeners) passes clicks and presses on
// its object to mOnClickListener / mOnPressListener while mTouchEnabled is on.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public delegate void OnClickListener();
	public delegate void OnPressListener(bool pressed);

	public OnClickListener mOnClickListener;
	public OnPressListener mOnPressListener;
	public bool mTouchEnabled = true;

	void OnClick() { if (mTouchEnabled && mOnClickListener != null) mOnClickListener(); }
	void OnPress(bool pressed) { if (mTouchEnabled && mOnPressListener != null) mOnPressListener(pressed); }
}
