/*
 * Runs the tutorial events for the Lobby scene each frame through UpdateEvents, matched against
 * Lobby's location name.
 */
using UnityEngine;

/// <summary>
/// KXTutorial的子类，专注于管理主堡场景的引导
/// 
/// Create Date : 2013/7/10
/// </summary>
public class LobbyTutorial : KXTutorialEventProcessor
{
    public override string GetSceneName()
    {
        return "Lobby";
    }

    public override string GetLocationName()
    {
        return Lobby.LocationName;
    }

    void Update()
    {
        UpdateEvents();
    }
}
