/*
 * Floating tutorial bubble: a movable content panel (mBubbleObject) plus a Spine click indicator
 * and an optional quad mask. Awake caches the labels and sprites found under mBubbleObject.
 * SetParam fills them from a TutorialEvent, reparents to the GUI camera and places the panel and
 * indicator from the event's standard-resolution points. DoUpdate then switches the mask on or off
 * each frame according to EnableQuadMask.
 */
using UnityEngine;

public class FloatingBubble : TutorialBubble
{
	private UISprite mPortrait;

	private UISprite mBubbleImage;

	private UILabel mTextLabel;

	private UILabel mName;

	public SkeletonAnimation mClickSpr;

	public GameObject mBubbleObject;

	public UITexture mQuadMask;

	/// <summary>
	/// When false, every DoUpdate deactivates the quad mask and skips the shader call.
	/// </summary>
	public bool EnableQuadMask = true;

	/// <summary>
	/// The children are searched under mBubbleObject, not this transform. A missing one only logs
	/// an error and leaves its field null.
	/// </summary>
	private void Awake()
	{
		Transform labelNode = this.mBubbleObject.transform.FindChild("Label");
		if (labelNode == null)
		{
			Debug.LogError("FloatingBubble缺少子控件'Label'");
		}
		else
		{
			this.mTextLabel = labelNode.GetComponent<UILabel>();
		}
		Transform picNode = this.mBubbleObject.transform.FindChild("SamplePic");
		if (picNode == null)
		{
			Debug.LogError("FloatingBubble缺少子控件'BubbleImage'");
		}
		else
		{
			this.mBubbleImage = picNode.GetComponent<UISprite>();
		}
		Transform portraitNode = this.mBubbleObject.transform.FindChild("Portrait");
		if (portraitNode == null)
		{
			Debug.LogError("FloatingBubble缺少子控件'Portrait'");
		}
		else
		{
			this.mPortrait = portraitNode.Find("Sprite").GetComponent<UISprite>();
		}
		Transform nameNode = this.mBubbleObject.transform.FindChild("Name");
		if (nameNode == null)
		{
			Debug.LogError("FloatingBubble缺少子控件'Name'");
		}
		else
		{
			this.mName = nameNode.GetComponent<UILabel>();
		}
	}

	protected override void DoUpdate()
	{
		if (this.EnableQuadMask && this.mQuadMask != null)
		{
			this.mQuadMask.gameObject.SetActive(true);
			KXTutorial.Singleton.UpdateValidRc4Shader(false, 0f, 0f, 0f, 0f);
		}
		else if (this.mQuadMask != null)
		{
			this.mQuadMask.gameObject.SetActive(false);
		}
	}

	public override void SetParam(TutorialEvent e)
	{
		base.SetParam(e);
		if (this.mPortrait != null)
		{
			if (e.mBubblePortaitName != null && e.mBubblePortaitName != string.Empty)
			{
				Game.Singleton.SetSpriteName(this.mPortrait, e.mBubblePortaitName);
			}
			if (e.mBubblePortaitID != 0)
			{
				Game.Singleton.SetSpriteName(this.mPortrait, "SM_Icon_" + e.mBubblePortaitID);
			}
			// The panel is hidden only when the portrait name is null and the ID is 0. An empty
			// name with ID 0 leaves the panel visible with its previous portrait sprite.
			if (e.mBubblePortaitName == null && e.mBubblePortaitID == 0)
			{
				this.mBubbleObject.gameObject.SetActive(false);
			}
		}
		if (this.mBubbleImage != null)
		{
			if (e.mBubbleImage == null || e.mBubbleImage == string.Empty)
			{
				this.mBubbleImage.gameObject.SetActive(false);
			}
			else
			{
				this.mBubbleImage.gameObject.SetActive(true);
				Game.Singleton.SetSpriteName(this.mBubbleImage, e.mBubbleImage);
			}
		}
		if (this.mName != null)
		{
			this.mName.text = e.mBubbleCaption;
		}
		if (this.mTextLabel != null && !string.IsNullOrEmpty(e.mBubbleText))
		{
			this.mTextLabel.text = e.mBubbleText;
		}
		else if (this.mTextLabel != null)
		{
			this.mTextLabel.text = "Unknown";
		}
		if (e.mGUICamera != null)
		{
			Vector3 lossyScale = base.transform.lossyScale;
			Vector3 worldPosition = base.transform.position;
			base.transform.parent = e.mGUICamera.transform;
			base.transform.localScale = lossyScale;
			base.transform.localPosition = worldPosition;
			base.transform.gameObject.layer = e.mGUICamera.gameObject.layer;
			// A coordinate of -999 on either axis means the event gives no position, so the panel
			// keeps the placement it got from the reparenting.
			if (e.mBubblePos.x != -999f && e.mBubblePos.y != -999f)
			{
				// The event point goes through StandWHPt2ScreenPt and then the GUI camera's
				// ScreenToWorldPoint. The z value is pinned to the camera's own z so the panel
				// sits on the camera plane.
				Vector2 screenPos = Game.Singleton.StandWHPt2ScreenPt(e.mBubblePos);
				Vector3 worldPos = e.mGUICamera.ScreenToWorldPoint(screenPos);
				worldPos.z = e.mGUICamera.transform.position.z;
				this.mBubbleObject.transform.position = worldPos;
			}
		}
		// With a GUI camera the click indicator is placed, by the same conversion, from
		// mBubbleIndicatorPos.
		if (e.mGUICamera != null)
		{
			Vector2 indicatorScreenPos = Game.Singleton.StandWHPt2ScreenPt(e.mBubbleIndicatorPos);
			Vector3 indicatorWorldPos = e.mGUICamera.ScreenToWorldPoint(indicatorScreenPos);
			indicatorWorldPos.z = e.mGUICamera.transform.position.z;
			this.mClickSpr.transform.position = indicatorWorldPos;
		}
		if (this.mQuadMask != null)
		{
			this.mQuadMask.transform.localPosition = Vector3.zero;
		}
		base.gameObject.SetActive(true);
	}
}
