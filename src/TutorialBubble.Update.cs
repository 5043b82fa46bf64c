/*
 * Other half of the partial TutorialBubble: the per-frame step its Update calls, which each bubble
 * style overrides. A plain bubble has nothing to do.
 */
public partial class TutorialBubble
{
	protected virtual void DoUpdate()
	{
	}
}
