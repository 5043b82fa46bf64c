/*
 * Other half of the partial KXTutorialEventProcessor: the scene and location the processor runs
 * at, compared with each event's mSceneName and mLocation. LobbyTutorial and BattleTutorial
 * override both.
 */
public partial class KXTutorialEventProcessor
{
	public virtual string GetSceneName()
	{
		return string.Empty;
	}

	public virtual string GetLocationName()
	{
		return string.Empty;
	}
}
