/*
 * States of the final boss (Boss_90019): Refresh flies the entrance path invincible; Attack1
 * fires the boss's emitters at the hero and orders its next skill every OrderInterval seconds;
 * Die plays the explosion schedule of BasicBossBehaviors.
 */
using UnityEngine;

/// <summary>
/// Registers three states: Refresh moves into Attack1 once the entrance path ends, and Attack1 then
/// returns itself every frame and never leaves on its own.
/// </summary>
public class BossBehaviors_90019 : ActorBehaivorProvider
{
    public enum BehaviorIndex
    {
        /// <summary>
        /// Refresh and Die share the values of the Boss behavior types Dazed and Die, so a switch
        /// to those types lands in these states.
        /// </summary>
        Refresh = (int)Boss.BehaviorType.Dazed,
        Attack1 = 1,
        Die = (int)Boss.BehaviorType.Die,
    }

    /// <summary>
    /// Seconds on the Attack1 timer between orders. The first order is given on leaving Refresh,
    /// then one at 6, 12 and so on.
    /// </summary>
    const float OrderInterval = 6f;

    public override bool InitializeFSM(ActorBehaviorFSM fsm)
    {
        fsm.InitialAddBehavior(new ActorBehavior((int)BehaviorIndex.Refresh, RefreshEnter, RefreshUpdate, RefreshLeave, null, "Refresh"));
        fsm.InitialAddBehavior(new ActorBehavior((int)BehaviorIndex.Attack1, null, Attack1Update, null, null, "Attack1"));
        fsm.InitialAddBehavior(new ActorBehavior((int)BehaviorIndex.Die, BasicBossBehaviors.DieEnter, BasicBossBehaviors.DieUpdate, BasicBossBehaviors.DieLeave, null, "Die"));
        return true;
    }

    public override void Reset()
    {
    }

    static void RefreshEnter(Actor ac, ActorBehavior last)
    {
        Boss boss = ac as Boss;
        // The boss cannot be hurt while it flies in. RefreshLeave clears the flag.
        boss.Invincible = true;
        boss.ActorAnimator_.SwitchAnimation(ACTOR_ANIMATION.IDLE, 1.0f);
    }

    static int RefreshUpdate(Actor ac)
    {
        ActorPathMotor move = ac.Locomotion;
        if (move != null)
            move.OnGameUpdate(ac.SelfTimeScale * GameScene.Singleton.TimeDelta);
        // With no locomotion the boss leaves Refresh on its first update.
        if (move == null || move.Path.PathEnded())
            return (int)BehaviorIndex.Attack1;
        return (int)BehaviorIndex.Refresh;
    }

    static void RefreshLeave(Actor ac, ActorBehavior next)
    {
        Boss boss = ac as Boss;
        boss.Invincible = false;
        // Records where the boss really stopped, which is the end of the path it flew.
        boss.PathEndPoint = boss.transform.position;
        boss.OrderAttack();
    }

    static int Attack1Update(Actor ac)
    {
        // The boss's own time scale multiplies the scene delta, so a slowed boss also fires more
        // slowly.
        float dt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;
        Boss boss = ac as Boss;
        SuperMan sm = GameScene.Singleton.mSuperMan;
        boss.IteraterEmiters(delegate(Emitter be, Spine.Bone bone)
        {
            if (sm != null)
                be.SetOrientation(Quaternion.LookRotation((sm.transform.position - boss.transform.position).normalized, Game.Up).eulerAngles.y);
            // Each frame the emitter is moved to its bone's position, so shots leave from the
            // animated part.
            be.transform.localPosition = new Vector3(bone.WorldX, bone.worldY, 0.0f);
            be.OnGameUpdate(dt);
        });
        if (ac.BehaviorFSM.CurrentBehaviorInst.Timer_ >= OrderInterval)
        {
            // Re-entering the state restarts its timer for the next order.
            boss.OrderAttack();
            ac.BehaviorFSM.Switch2((int)BehaviorIndex.Attack1, true);
        }
        // Staying in Attack1 every frame, even just after the re-entry, keeps the state running.
        return (int)BehaviorIndex.Attack1;
    }
}
