public class BattleTutorial : KXTutorialEventProcessor
{
	public override string GetSceneName()
	{
		return "Battle";
	}

	public override string GetLocationName()
	{
		return Battle.LevelName;
	}

	private void Update()
	{
		if (GameScene.Singleton.IsTutorialUpdate)
		{
			this.UpdateEvents();
		}
	}
}
