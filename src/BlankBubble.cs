using UnityEngine;

public class BlankBubble : TutorialBubble
{
	public UITexture mQuadMask;

	protected override void DoUpdate()
	{
		if (this.mQuadMask != null)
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
		if (this.mQuadMask != null)
		{
			this.mQuadMask.transform.localPosition = Vector3.zero;
		}
		base.gameObject.SetActive(true);
	}
}
