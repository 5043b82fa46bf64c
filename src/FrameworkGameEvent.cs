/*
 * Codes that the event classes return from GetEventType. 0 means "no event" and 9999 a
 * condition-expression event in the tutorial data, so neither is used. The tutorial listens to
 * the raw codes 6, 7, 8, 10 and 15 together with WAVE_SPAWN: actor death, actor spawn, item
 * pick-up, double click and all waves cleared.
 */
public enum FrameworkGameEvent
{
	ACTOR_COLLIDE_WITH_ACTOR = 1,
	ACTOR_COLLIDE_WITH_PROJ = 2,
	ACTOR_DIE = 6,
	ACTOR_SPAWN = 7,
	SUPERMAN_COLLIDE_WITH_ITEM = 8,
	WAVE_SPAWN = 9,
	DOUBLE_CLICK = 10,
	ALL_WAVES_SPAWNED = 11,
	RESTART_GAME = 12,
	NOTIFY_TUTORIAL = 13,
	SWITCH_SCENE = 14,
	ALL_WAVES_DIE = 15,
}
