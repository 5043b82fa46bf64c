/*
 * Picks the tutorial chains: SelectSeries returns the first event of the chain to run at the
 * processor's location (null when none), and Next the event that follows e in that chain (null at
 * its end). KXTutorial.Selector holds the one in use.
 */
public abstract class TutorialEventSelector
{
	public abstract TutorialEvent SelectSeries(KXTutorialEventProcessor proc);

	public abstract TutorialEvent Next(TutorialEvent e);
}
