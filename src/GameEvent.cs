/*
 * Base of the game events. A handler is registered under the code GetEventType returns;
 * GameEventCode and EventType name the same codes as FrameworkGameEvent.
 */
public abstract class GameEvent
{
	public enum GameEventCode
	{
		ACTOR_COLLIDE_ACTOR = (int)FrameworkGameEvent.ACTOR_COLLIDE_WITH_ACTOR,
		ACTOR_COLLIDE_PROJECTILE = (int)FrameworkGameEvent.ACTOR_COLLIDE_WITH_PROJ,
		SM_COLLIDE_ITEM = (int)FrameworkGameEvent.SUPERMAN_COLLIDE_WITH_ITEM,
		ACTOR_SPAWN = (int)FrameworkGameEvent.ACTOR_SPAWN,
		ACTOR_DIE = (int)FrameworkGameEvent.ACTOR_DIE,
		ALL_WAVES_DIE = (int)FrameworkGameEvent.ALL_WAVES_DIE,
	}

	/// <summary>
	/// Int constants, so they serve as case labels in a switch on GetEventType().
	/// </summary>
	public static class EventType
	{
		public const int WaveSpawn = (int)FrameworkGameEvent.WAVE_SPAWN;
	}

	public abstract int GetEventType();
}
