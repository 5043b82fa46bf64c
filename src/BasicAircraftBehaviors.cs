/*
 * Supplies the aircraft state machine with four behaviors, Fly, Idle, Attack and FlyAttack, each
 * built from enter, update and leave callbacks. An update callback returns its own state id to
 * stay in that state. Idle, Attack and FlyAttack return StopBehaviorState once the behavior timer
 * reaches PathBehaviorTimedout, while Fly has no such limit. The attack states aim every emitter
 * at the scene's hero and fire ordered attacks on a timer. Attack also jitters the aircraft
 * through a DisturbMovement that a static map keeps per actor from AttackEnter until AttackLeave.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasicAircraftBehaviors : ActorBehaivorProvider
{
	private const int StopBehaviorState = -2;

	/// <summary>
	/// Shared by all aircraft. An entry lives from the first GetBindedDisturbMov call until
	/// ReleaseBindedDisturbMov, which AttackLeave calls.
	/// </summary>
	static Dictionary<Actor, DisturbMovement> msDisturbMovements = new Dictionary<Actor, DisturbMovement>();

	/// <summary>
	/// Returns the actor's existing instance or creates and stores a new one, so repeated calls
	/// share the same state. A null actor gives null and adds nothing.
	/// </summary>
	public static DisturbMovement GetBindedDisturbMov(Actor ac)
	{
		if (ac != null)
		{
			DisturbMovement dm = null;
			if (msDisturbMovements.TryGetValue(ac, out dm))
			{
				return dm;
			}

			dm = new DisturbMovement();
			msDisturbMovements.Add(ac, dm);
			return dm;
		}

		return null;
	}

	public static void ReleaseBindedDisturbMov(Actor ac)
	{
		msDisturbMovements.Remove(ac);
	}

	override public bool InitializeFSM(ActorBehaviorFSM fsm)
	{
		fsm.InitialAddBehavior(new ActorBehavior((int)Aircraft.AITStates.Fly, MoveEnter, MoveUpdate, MoveLeave, null, "Move"));
		fsm.InitialAddBehavior(new ActorBehavior((int)Aircraft.AITStates.Idle, IdleEnter, IdleUpdate, IdleLeave, null, "Idle"));
		fsm.InitialAddBehavior(new ActorBehavior((int)Aircraft.AITStates.Attack, AttackEnter, AttackUpdate, AttackLeave, null, "Attack"));
		fsm.InitialAddBehavior(new ActorBehavior((int)Aircraft.AITStates.FlyAttack, MoveNAttackEnter, MoveNAttackUpdate, MoveNAttackLeave, null, "MoveNAttack"));

		return true;
	}

	override public void Reset()
	{
	}

	public static void MoveEnter(Actor ac, ActorBehavior last)
	{
		ac.ActorAnimator_.SwitchAnimation((int)Aircraft.AITStates.Fly, 1.0f);
	}

	public static int MoveUpdate(Actor ac)
	{
		Aircraft aircraft = ac as Aircraft;

		ActorPathMotor apm = ac.Locomotion;
		if (apm != null)
		{
			// Movement time is the scene delta scaled by the actor's own time scale.
			float timescale = (ac.SelfTimeScale) * GameScene.Singleton.TimeDelta;
			apm.OnGameUpdate(timescale);

			aircraft.UpdateLifeValue((lifeValue) =>
			{
				if (lifeValue != null)
				{
					// The life bar follows the aircraft. Its screen point is moved 26 pixels down
					// and then converted through the NGUI camera into UI world space.
					Vector3 pos = Camera.main.WorldToScreenPoint(aircraft.transform.position);
					Vector3 guiPos = Game.NGUICamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y - 26, 0));
					lifeValue.transform.position = guiPos;
				}
			});

		}

		return (int)Aircraft.AITStates.Fly;
	}

	public static void MoveLeave(Actor ac, ActorBehavior next)
	{
	}

	public static void IdleEnter(Actor ac, ActorBehavior last)
	{
		ac.ActorAnimator_.SwitchAnimation((int)Aircraft.AITStates.Idle, 1.0f);
	}

	public static int IdleUpdate(Actor ac)
	{
		Aircraft aircraft = ac as Aircraft;

		aircraft.UpdateLifeValue((lifeValue) =>
		{
			if (lifeValue != null)
			{
				Vector3 pos = Camera.main.WorldToScreenPoint(aircraft.transform.position);
				Vector3 guiPos = Game.NGUICamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y - 26, 0));
				lifeValue.transform.position = guiPos;
			}
		});

		// Idle ends once the current behavior's timer reaches PathBehaviorTimedout.
		if (ac.BehaviorFSM.CurrentBehaviorInst.Timer_ >= aircraft.PathBehaviorTimedout)
		{
			return StopBehaviorState;
		}

		return (int)Aircraft.AITStates.Idle;
	}

	public static void IdleLeave(Actor ac, ActorBehavior next)
	{
	}

	public static void AttackEnter(Actor ac, ActorBehavior last)
	{
		ac.ActorAnimator_.SwitchAnimation((int)Aircraft.AITStates.Attack, 1.0f);

		Aircraft aircraft = ac as Aircraft;

		// Jitter starts only for a positive DisturbMovementVal. That value is used as the radius,
		// the jitter lasts PathBehaviorTimedout, and it is anchored at the current position.
		if (aircraft.DisturbMovementVal > 0)
		{
			DisturbMovement dm = GetBindedDisturbMov(ac);
			dm.Start(aircraft.Locomotion, aircraft.DisturbMovementVal, aircraft.PathBehaviorTimedout, aircraft.transform.position);
		}
	}

	public static int AttackUpdate(Actor ac)
	{
        float timescale = (ac.SelfTimeScale) * GameScene.Singleton.TimeDelta;
        Aircraft aircraft = ac as Aircraft;

		if (aircraft.DisturbMovementVal > 0)
		{
			DisturbMovement dm = GetBindedDisturbMov(ac);
			dm.UpdateMovement(timescale);
		}

		aircraft.IteraterAllEmiters((be) =>
		{
			// Each emitter is turned toward the hero by the yaw of the direction to it. With no
			// hero the yaw is 0.
			SuperMan superMan = GameScene.Singleton.mSuperMan;
			float orientation = 0;
			if (superMan != null)
			{
				orientation = Quaternion.LookRotation((superMan.transform.position - aircraft.transform.position).normalized, Game.Up).eulerAngles.y;
			}
			be.SetOrientation(orientation);
			be.OnGameUpdate(timescale);
		});

		aircraft.UpdateLifeValue((lifeValue) =>
		{
			if (lifeValue != null)
			{
				Vector3 pos = Camera.main.WorldToScreenPoint(aircraft.transform.position);
				Vector3 guiPos = Game.NGUICamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y - 26, 0));
				lifeValue.transform.position = guiPos;
			}
		});

		// An ordered attack fires when the accumulated time exceeds a positive OrderTime, and any
		// excess is dropped. With an OrderTime of 1.5 and steps of 0.4, the sum goes 0.4, 0.8,
		// 1.2, 1.6 and fires on the fourth step.
		aircraft.OrderTimeDt += timescale;
		if (aircraft.OrderTimeDt > aircraft.OrderTime() && aircraft.OrderTime() > 0)
		{
			aircraft.OrderAttack();
			aircraft.OrderTimeDt = 0;
		}

		if (ac.BehaviorFSM.CurrentBehaviorInst.Timer_ >= aircraft.PathBehaviorTimedout)
		{
			return StopBehaviorState;
		}

		return (int)Aircraft.AITStates.Attack;
	}
	/// <summary>
	/// Yaw in degrees from a to b in the x-z plane, measured from +z toward +x. With a at the
	/// origin and b at (1, 0, 1), the result is 45.
	/// </summary>
	public static float AngleBetweenVector3(Vector3 a, Vector3 b)
	{
		return Mathf.Atan2(b.x - a.x, b.z - a.z) * Mathf.Rad2Deg;
	}
	public static void AttackLeave(Actor ac, ActorBehavior next)
	{
		ReleaseBindedDisturbMov(ac);
	}

	public static void MoveNAttackEnter(Actor ac, ActorBehavior last)
	{
		ac.ActorAnimator_.SwitchAnimation((int)Aircraft.AITStates.FlyAttack, 1.0f);
	}

	public static int MoveNAttackUpdate(Actor ac)
	{
		Aircraft aircraft = ac as Aircraft;

		ActorPathMotor apm = ac.Locomotion;
		// Without a locomotion component this state neither moves, fires nor updates the life bar,
		// but it still times out.
		if (apm != null)
		{
			float timescale = (ac.SelfTimeScale) * GameScene.Singleton.TimeDelta;

			apm.OnGameUpdate(timescale);

			aircraft.IteraterAllEmiters((be) =>
			{
				SuperMan superMan = GameScene.Singleton.mSuperMan;
				float orientation = 0;
				if (superMan != null)
				{
					orientation = Quaternion.LookRotation((superMan.transform.position - aircraft.transform.position).normalized, Game.Up).eulerAngles.y;
				}
				be.SetOrientation(orientation);
				be.OnGameUpdate(timescale);
			});

			aircraft.UpdateLifeValue((lifeValue) =>
			{
				if (lifeValue != null)
				{
					Vector3 pos = Camera.main.WorldToScreenPoint(aircraft.transform.position);
					Vector3 guiPos = Game.NGUICamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y - 26, 0));
					lifeValue.transform.position = guiPos;
				}
			});

			aircraft.OrderTimeDt += timescale;
			if (aircraft.OrderTimeDt > aircraft.OrderTime() && aircraft.OrderTime() > 0)
			{
				aircraft.OrderAttack();
				aircraft.OrderTimeDt = 0;
			}
		}

		if (ac.BehaviorFSM.CurrentBehaviorInst.Timer_ >= aircraft.PathBehaviorTimedout)
		{
			return StopBehaviorState;
		}

		return (int)Aircraft.AITStates.FlyAttack;
	}

	public static void MoveNAttackLeave(Actor ac, ActorBehavior next)
	{
	}

}
