/*
 * One tutorial step (引导事件), read by KXTutorial from Resources/Tutorial/TutorialEvents.json:
 * each JSON key there is the name of a field below. Steps are chained by mNextEventID; the
 * selector starts a chain at an event whose mConditionId is 0 (or 1 with mConditionParam holding
 * TutorialConditions), others are reached only through the chain. The delegates are filled in by
 * KXTutorialEventProcessor while the step runs.
 */
using UnityEngine;

public class TutorialEvent
{
	/// <summary>
	/// How the step starts: after mTriggerParam seconds, once wave mTriggerParam has spawned, or
	/// once the game event whose code is mTriggerParam has been sent.
	/// </summary>
	public enum Trigger
	{
		Delay,
		Wave,
		GameEvent,
	}

	/// <summary>
	/// The bubble prefab KXTutorial.LoadBubble loads: DialogueBubble, FloatingBubble, BlankBubble.
	/// </summary>
	public enum BubbleStyle
	{
		None,
		Dialogue,
		Floating,
		Blank,
	}

	/// <summary>
	/// The answer a click on the bubble gives.
	/// </summary>
	public enum InputPred
	{
		None,
		ClickPass,
		ClickFail,
	}

	/// <summary>
	/// Any value but None blocks input while the step runs; FreezeTime also stops the game time,
	/// and ExceptSuperMan still lets the hero be dragged.
	/// </summary>
	public enum InputBlock
	{
		None,
		FreezeTime,
		ExceptSuperMan,
	}

	/// <summary>
	/// What ends the step: an input, the game event mPredGameEvent (9999: the conditions in
	/// mPredGameEventParam), or either.
	/// </summary>
	public enum PredMethod
	{
		Input,
		GameEvent,
		Both,
	}

	public delegate KXTutorial.PredRet InputPredDel(string btnName);

	public delegate bool EventPredDel(TutorialEvent e);

	public delegate void EventDel(TutorialEvent e);

	public int mID;
	public int mNextEventID;
	public int mConditionId;
	public string mConditionParam;
	public string mSceneName;
	public string mLocation;

	public Trigger mTrigger;
	public string mTriggerParam;

	public PredMethod mMethod;
	public int mPredGameEvent;
	public string mPredGameEventParam;
	public InputPred mInputPredMethod;
	public InputBlock mInputBlockFlag;
	public bool mClickWithoutUI;
	public float mDragAmount;
	public float mTimedout;
	public float mInputFreezeTime;
	/// <summary>
	/// "Name|p1|p2|p3|p4|p5|p6", run by TutorialActions.
	/// </summary>
	public string mCustomAction;

	public BubbleStyle mBubbleStyle;
	public string mBubbleSpecBtnName;
	public string mBubbleText;
	public string mBubbleCaption;
	public string mBubbleImage;
	public string mBubblePortaitName;
	public int mBubblePortaitID;
	/// <summary>
	/// Points in the standard screen size; -999 means not set.
	/// </summary>
	public Vector2 mBubblePos = new Vector2(-999f, -999f);
	public Vector2 mBubbleIndicatorPos = new Vector2(-999f, -999f);
	public Camera mGUICamera;

	public InputPredDel mInputPred;
	public InputPredDel mOnClick;
	public EventPredDel mStart;
	public EventPredDel mUpdate;
	public EventDel mEnd;
	public EventDel mOnPress;
	public EventDel mOnDragStart;
	public EventDel mOnDrag;
	public EventDel mOnDragEnd;
}
