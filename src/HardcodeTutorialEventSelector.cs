/*
 * Chooses which tutorial chain runs next. SelectSeries scans KXTutorial's events for the first
 * unfinished one at the processor's location whose condition holds. It then queues that event and
 * every event reached by following mNextEventID. Next walks that queue, so SelectSeries must run
 * first. Parsed condition strings are cached until their event is finished.
 */
using System;
using System.Collections.Generic;

public class HardcodeTutorialEventSelector : TutorialEventSelector
{
	public const int TUTORIAL_MAX_ID = 430;

	public const int TUTORIAL_FANPAI = 201;

	public const int TUTORIAL_STORY = 180;

	private List<TutorialEvent> mEventQueue = new List<TutorialEvent>();

	/// <summary>
	/// Keyed by the raw condition string, so events that share a string share one parsed
	/// TutorialConditions.
	/// </summary>
	private Dictionary<string, TutorialConditions> mConditions = new Dictionary<string, TutorialConditions>();

	public void Initialize()
	{
	}

	/// <summary>
	/// Builds the TutorialConditions only on first use; later calls just re-evaluate Satisfy on the
	/// cached object.
	/// </summary>
	private bool CheckConditions(string s)
	{
		TutorialConditions tutorialConditions = null;
		if (this.mConditions.TryGetValue(s, out tutorialConditions))
		{
			return tutorialConditions.Satisfy();
		}
		tutorialConditions = new TutorialConditions(s);
		this.mConditions.Add(s, tutorialConditions);
		return tutorialConditions.Satisfy();
	}

	private void RemoveCondition(string s)
	{
		this.mConditions.Remove(s);
	}

	public override TutorialEvent SelectSeries(KXTutorialEventProcessor proc)
	{
		this.mEventQueue.Clear();
		KXTutorial kxt = KXTutorial.Singleton;
		TutorialEvent selected = null;
		// Returning true marks the chosen event. mConditionId 0 needs only unfinished status and a
		// location match, and mConditionId 1 also needs a non-empty parameter string that
		// satisfies its conditions.
		kxt.AccessEventReadOnly(delegate(TutorialEvent e)
		{
			if (e.mConditionId == 0)
			{
				if (!kxt.IsEventFinished(e.mID, false) && proc.MatchLocationName(e.mLocation))
				{
					selected = e;
					return true;
				}
			}
			else if (e.mConditionId == 1 && !string.IsNullOrEmpty(e.mConditionParam))
			{
				bool finished = kxt.IsEventFinished(e.mID, false);
				if (!finished && proc.MatchLocationName(e.mLocation))
				{
					if (this.CheckConditions(e.mConditionParam))
					{
						selected = e;
						return true;
					}
				}
				else if (finished)
				{
					// A finished event no longer needs its condition, so its cache entry is
					// dropped.
					this.RemoveCondition(e.mConditionParam);
				}
			}
			return false;
		});
		// The queue gets an entry even when nothing matched, in which case that entry is null.
		// Otherwise it holds the chosen event followed by its chain, which ends at the first ID
		// that GetEvent does not resolve.
		this.mEventQueue.Add(selected);
		if (selected != null && selected.mNextEventID > 0)
		{
			for (TutorialEvent tutorialEvent = kxt.GetEvent(selected.mNextEventID); tutorialEvent != null; tutorialEvent = kxt.GetEvent(tutorialEvent.mNextEventID))
			{
				this.mEventQueue.Add(tutorialEvent);
			}
		}
		return selected;
	}

	/// <summary>
	/// Matches by mID rather than by reference. It returns null when e is the last entry or is not
	/// in the queue.
	/// </summary>
	public override TutorialEvent Next(TutorialEvent e)
	{
		int nextIndex = -1;
		for (int i = 0; i < this.mEventQueue.Count; i++)
		{
			if (e.mID == this.mEventQueue[i].mID)
			{
				nextIndex = i + 1;
				break;
			}
		}
		if (nextIndex >= 0 && nextIndex < this.mEventQueue.Count)
		{
			return this.mEventQueue[nextIndex];
		}
		return null;
	}
}
