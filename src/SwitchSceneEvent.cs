/*
 * Event with no data that reports its type as a scene switch.
 */
using UnityEngine;

public class SwitchSceneEvent : GameEvent
{
        public override int GetEventType()
        {
            return (int)FrameworkGameEvent.SWITCH_SCENE;
        }
}
