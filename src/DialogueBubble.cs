/*
 * Dialogue tutorial bubble that fills a portrait, optional picture, caption and text from a
 * TutorialEvent, then types the text out. Awake caches the child widgets and a disabled
 * TypewriterEffect, which SetParam starts and Hide rewinds. Each DoUpdate calls
 * UpdateValidRc4Shader with true and zero arguments.
 */
using UnityEngine;

public class DialogueBubble : TutorialBubble
{
	private UISprite mPortrait;

	private UISprite mBubbleImage;

	private UILabel mTextLabel;

	private UILabel mName;

	private TypewriterEffect mTypeEffect;

	/// <summary>
	/// A missing child only logs an error and leaves its field null, and SetParam then skips that
	/// widget.
	/// </summary>
	private void Awake()
	{
		Transform labelNode = base.transform.FindChild("Label");
		if (labelNode == null)
		{
			Debug.LogError("DialogueBubble缺少子控件'Label'");
		}
		else
		{
			this.mTextLabel = labelNode.GetComponent<UILabel>();
		}
		Transform picNode = base.transform.FindChild("SamplePic");
		if (picNode == null)
		{
			Debug.LogError("FloatingBubble缺少子控件'BubbleImage'");
		}
		else
		{
			this.mBubbleImage = picNode.GetComponent<UISprite>();
		}
		Transform portraitNode = base.transform.FindChild("Portrait");
		if (portraitNode == null)
		{
			Debug.LogError("DialogueBubble缺少子控件'Portrait'");
		}
		else
		{
			this.mPortrait = portraitNode.Find("Sprite").GetComponent<UISprite>();
		}
		Transform nameNode = base.transform.FindChild("Name");
		if (nameNode == null)
		{
			Debug.LogError("DialogueBubble缺少子控件'Name'");
		}
		else
		{
			this.mName = nameNode.GetComponent<UILabel>();
		}
		// Reuses a TypewriterEffect already on the label, or adds one, and keeps it disabled until
		// SetParam runs.
		this.mTypeEffect = this.mTextLabel.GetComponent<TypewriterEffect>();
		if (this.mTypeEffect == null)
		{
			this.mTypeEffect = this.mTextLabel.gameObject.AddComponent<TypewriterEffect>();
		}
		this.mTypeEffect.enabled = false;
	}

	protected override void DoUpdate()
	{
		KXTutorial.Singleton.UpdateValidRc4Shader(true, 0f, 0f, 0f, 0f);
	}

	public override void SetParam(TutorialEvent e)
	{
		base.SetParam(e);
		if (this.mPortrait != null)
		{
			// Both portrait sources can apply. If a name and a nonzero ID are both set, the
			// "SM_Icon_" sprite is assigned last and wins; for example, ID 12 gives SM_Icon_12.
			if (e.mBubblePortaitName != null && e.mBubblePortaitName != string.Empty)
			{
				Game.Singleton.SetSpriteName(this.mPortrait, e.mBubblePortaitName);
			}
			if (e.mBubblePortaitID != 0)
			{
				Game.Singleton.SetSpriteName(this.mPortrait, "SM_Icon_" + e.mBubblePortaitID);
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
		// Reparenting under the GUI camera turns the old world scale into the local scale and the
		// old world position into the local position. It also moves the bubble to the camera's
		// layer so that camera draws it.
		if (e.mGUICamera != null)
		{
			Vector3 lossyScale = base.transform.lossyScale;
			Vector3 worldPosition = base.transform.position;
			base.transform.parent = e.mGUICamera.transform;
			base.transform.localScale = lossyScale;
			base.transform.localPosition = worldPosition;
			base.transform.gameObject.layer = e.mGUICamera.gameObject.layer;
		}
		// Rewinding after the new text is set makes every event's text type from its first
		// character.
		this.mTypeEffect.enabled = true;
		this.mTypeEffect.ResetToBeginning();
		base.gameObject.SetActive(true);
	}

	public override void Hide()
	{
		this.mTypeEffect.ResetToBeginning();
		base.Hide();
	}
}
