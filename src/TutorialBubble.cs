using UnityEngine;

/// <summary>
/// 引导用的气泡之类的东西
/// Create Date : 2013/8/13
/// </summary>
public partial class TutorialBubble : MonoBehaviour 
{
    [HideInInspector]
	protected TutorialEvent	mCurrentEvent;

	#region
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
    {
        DoUpdate();
	}
	#endregion

	/// <summary>
	/// Keeps the event so subclasses can read its layout and text in their update.
	/// </summary>
	public virtual void SetParam(TutorialEvent e)
	{
		mCurrentEvent = e;
	}

	public virtual void Hide()
	{
        // Only deactivates; the processor destroys the object after calling this.
        gameObject.SetActive(false);
	}
}
