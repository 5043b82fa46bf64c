/*
 * One selectable icon in a scrolling reward list. SetSprite picks the catalog sprite and marks
 * whether the item may be chosen, and clicks on an available, unselected item go to
 * mOnClickListener. Scale(true) tweens the item up and raises its depth, while Scale(false) tweens
 * it back to 1 and lowers its depth.
 */
using UnityEngine;

/// <summary>
/// 选择抽取升级奖励-滚动条目
/// </summary>
public class KXSelectItem : KXItemUI {
    private UISprite selectSprite;
	public UISprite SelectSprite {
		get{
			// Fetched lazily from the same GameObject and cached.
			if(selectSprite == null)
			{
				selectSprite = this.GetComponent<UISprite>();
			}
			return selectSprite;
		}
	}
	public delegate void OnClickListener(KXSelectItem selectItem);
	
	public OnClickListener mOnClickListener;
	
	private UIEventListener mUIEventListener;
	private TweenScale mTweenScale;
	
	private Vector3 vOne = new Vector3(1,1,1);
	private Vector3 vTo;
	
	public int thisIndex = 0;
	private bool isSelect = false;
	private bool isAvailability = false;
	
	public float scale = 1.1f;
	
	public float duration = 0.2f;
	
	protected override void UIStart ()
	{
		mUIEventListener = UIEventListener.Get(gameObject);
		mUIEventListener.onClick = onClickListener;
		
		mTweenScale = GetComponent<TweenScale>();
		
		// Built once here, so changing scale after start does not change the tween target.
		vTo = new Vector3(scale,scale,scale);
		
		SelectSprite.depth = 2;
	}
	
	public void SetSprite(int itemId,bool isAvailability)
	{
		if(isAvailability)
		{
			// An itemId of 12 gives Catalog_12; unavailable items get the unknown sprite and
			// ignore clicks.
			SelectSprite.spriteName = "Catalog_" + itemId;
		}
		else
		{
			SelectSprite.spriteName = "Catalog_unknown";
		}
		
		this.isAvailability = isAvailability;
	}
	
	
	private void onClickListener(GameObject gameObject)
	{
		if(isAvailability == true && isSelect == false)
		{
			if(mOnClickListener != null)
			{
				mOnClickListener(this);
			}
		}
	}
	
	public void Scale(bool s)
	{
		isSelect = s;
		// Starting from the current scale lets a new call take over smoothly from a tween that is
		// still running.
		mTweenScale.from = thisTransform.localScale;
		
		if(s)
		{
			mTweenScale.to = vTo;
			SelectSprite.depth = 4;
		}
		else
		{
			mTweenScale.to = vOne;
			SelectSprite.depth = 2;
		}
		
		mTweenScale.ResetToBeginning();
		mTweenScale.PlayForward();
	}
}
