/*
 * Maps behaviour state numbers through PathBehavior to animation names: Idle plays idle, Attack
 * and MoveNAttack share attack, others play moving.
 */
using UnityEngine;

/// <summary>
/// Aircraft animator in game time
/// </summary>
public class AircraftAnimator : ActorAnimator
{
	public AircraftAnimator()
	{
	}
	
	public override string GetAnimNameByState(int st)
	{
		switch((PathBehavior)st)
		{
		case PathBehavior.Idle:
			return "idle";
		case PathBehavior.Attack:
			return "attack";
		case PathBehavior.MoveNAttack:
			return "attack";
		default:
			return "moving";
		}
	}
}
