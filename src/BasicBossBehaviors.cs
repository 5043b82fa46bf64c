/*
 * Registers a boss's states with an actor FSM and supplies static enter, update and leave
 * callbacks for each one. Each update callback returns a state id, and SpawnUpdate is the only one
 * that returns an id other than its own, handing over to MOVE_ATTACK. Spawn refills HP from 1 with
 * collisions off, then records where the boss stopped. The move and attack states steer the boss
 * sideways and aim its emitters at the player. The timers and targets are static fields, so every
 * boss driven by this provider shares them, and DieEnter chains explosion delays that DieUpdate
 * plays out.
 */
using UnityEngine;
using System;
using Spine;

public class BasicBossBehaviors : ActorBehaivorProvider
{    
    public  const int IDLE = 0;    // 默认状态    
    public  const int SPAWN = 1;    // 出场
    public  const int TRANS_FORM = 2;    // 变形
    public  const int DIE = 3;    
    public  const int MOVE = 4;
    public  const int MOVE2 = 5;
    public  const int ATTACK = 6;    // 攻击

    public  const int MOVE_ATTACK = 7;    // 攻击移动

    /// <summary>
    /// Move timer state shared by MoveUpdate and MoveUpdate2: mRandomTime counts scaled seconds,
    /// and a new target is chosen when it passes mRandomTime2. The integer Random.Range(2, 2) gives
    /// 2, so the first retarget waits 2 seconds; after that the updates set the interval to 1.5 or
    /// 1.0.
    /// </summary>
    protected static float mRandomTime = 0;
    protected static float mTargetManeuverX = 0;
    protected static float mTargetManeuverZ = 0;
    protected static float mRandomTime2 = UnityEngine.Random.Range(2, 2);

    //移动到最后一个位置
    private static float mTargetManeuver = GameScene.Singleton.MaxViewX - 1;
    /// <summary>
    /// Reset in DieEnter; dieTimeDT then grows by scaled time in DieUpdate.
    /// </summary>
    private static float dieTime;
    private static float dieTimeDT;
    private static float EffectCount;

    public BasicBossBehaviors ()
    {
    }

    /// <summary>
    /// Adds one behavior per state id, eight in all, each with its three callbacks and a display
    /// name, then returns true.
    /// </summary>
    public override bool InitializeFSM (ActorBehaviorFSM fsm)
    {        
        fsm.InitialAddBehavior (new  ActorBehavior(IDLE
                                                     , new  ActorBehavior.StartDel (IdleEnter)
                                                     , new  ActorBehavior.UpdateDel (IdleUpdate)
                                                     , new  ActorBehavior.EndDel (IdleLeave)
                                                     , null, "Idle"));
        fsm.InitialAddBehavior (new  ActorBehavior(SPAWN
                                                     , new  ActorBehavior.StartDel (SpawnEnter)
                                                     , new  ActorBehavior.UpdateDel (SpawnUpdate)
                                                     , new  ActorBehavior.EndDel (SpawnLeave)
                                                     , null, "Spawn"));

        fsm.InitialAddBehavior (new  ActorBehavior(MOVE
                                                     , new  ActorBehavior.StartDel (MoveEnter)
                                                     , new  ActorBehavior.UpdateDel (MoveUpdate)
                                                     , new  ActorBehavior.EndDel (MoveLeave)
                                                     , null, "Move"));
        fsm.InitialAddBehavior (new  ActorBehavior(MOVE2
                                                     , new  ActorBehavior.StartDel (MoveEnter2)
                                                     , new  ActorBehavior.UpdateDel (MoveUpdate2)
                                                     , new  ActorBehavior.EndDel (MoveLeave2)
                                                     , null, "Move2"));
        fsm.InitialAddBehavior (new  ActorBehavior(ATTACK
                                                     , new  ActorBehavior.StartDel (AttackEnter)
                                                     , new  ActorBehavior.UpdateDel (AttackUpdate)
                                                     , new  ActorBehavior.EndDel (AttackLeave)
                                                     , null, "Attack"));
        fsm.InitialAddBehavior (new  ActorBehavior(MOVE_ATTACK
                             , new  ActorBehavior.StartDel (MoveNAttackEnter)
                             , new  ActorBehavior.UpdateDel (MoveNAttackUpdate)
                             , new  ActorBehavior.EndDel (MoveNAttackLeave)
                             , null, "MoveNAttack"));

        fsm.InitialAddBehavior (new  ActorBehavior(TRANS_FORM
                                                     , new  ActorBehavior.StartDel (TransFormEnter)
                                                     , new  ActorBehavior.UpdateDel (TransFormUpdate)
                                                     , new  ActorBehavior.EndDel (TransFormLeave)
                                                     , null, "Transform"));
        fsm.InitialAddBehavior (new  ActorBehavior(DIE
                                                     , new  ActorBehavior.StartDel (DieEnter)
                                                     , new  ActorBehavior.UpdateDel (DieUpdate)
                                                     , new  ActorBehavior.EndDel (DieLeave)
                                                     , null, "DIE"));
        return true;
    }

    public override void Reset ()
    {
    }
    #region  CallBack
    public static void IdleEnter (Actor ac, ActorBehavior last)
    {
        ac.ActorAnimator_.loop = true;
        ac.ActorAnimator_.SwitchAnimation (ACTOR_ANIMATION.IDLE, 1.0f);
    }

    public static  int IdleUpdate (Actor ac)
    {
        return IDLE;
    }

    public static void IdleLeave (Actor ac, ActorBehavior next)
    {
        ac.ActorAnimator_.loop = false;
    }

    //Spawn

    public static void SpawnEnter (Actor ac, ActorBehavior last)
    {
        // Every callback that casts to Boss assumes the actor is one.
        Boss boss = ac as Boss;
        // HP starts at 1 so the update below can refill it step by step.
        boss.SetHP (1);
        boss.ActorAnimator_.loop = true;
        Game.Singleton.SetBGM ("BGM_Boss");
        boss.ActorAnimator_.SwitchAnimation (ACTOR_ANIMATION.IDLE, 1.0f);
        //先不让Boss发射子弹和碰撞
        boss.collider.enabled = false;
    }

    public static  int SpawnUpdate (Actor ac)
    {
        Boss boss = ac as Boss;
        ActorPathMotor move = ac.Locomotion;
        if (move != null) {
            // All callbacks scale the frame delta by the actor's own time scale.
            float actorDt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;
            move.OnGameUpdate (actorDt);
        }
        // The refill runs with or without a Locomotion, so a boss with no path also fills its
        // bar from the 1 set on entry.
        boss.UpdateLifeValue (delegate(Lifebar lifeValue) {
            if (boss.HP < boss.MaxHP) {
                // Each update adds 1% of MaxHP while HP is below MaxHP, e.g. MaxHP 500 adds 5 per
                // call.
                boss.SetHP (boss.HP + boss.MaxHP * 0.01f);
            }
        });
        // The bar must be full and the path finished (or absent) before the boss leaves Spawn.
        if ((boss.lifebar.value >= 1)) {
            if ((move == null || move.Path.PathEnded ())) {
                // MoveUpdate2 later keeps z within one unit of this point.
                boss.PathEndPoint = boss.transform.position;
                return MOVE_ATTACK;
            }
        }
        return SPAWN;
    }

    public static void SpawnLeave (Actor ac, ActorBehavior next)
    {
        Boss boss = ac as Boss;
        // Arms the boss on exit: collisions and damage back on, an attack ordered, and the
        // player's FSM switched to its own move-and-attack state.
        boss.collider.enabled = true;
        boss.Invincible = false;
        boss.ActorAnimator_.loop = false;
        boss.OrderAttack ();
        GameScene.Singleton.mSuperMan.BehaviorFSM.Switch2 (BasicSuperManBehaviors.MOVE_ATTACK, false);
    }
    #region  TargetManeuv
    public static void MoveEnter (Actor ac, ActorBehavior last)
    {
    }
    public static int MoveUpdate (Actor ac)
    {
        float actorDt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;
        mRandomTime += actorDt;
        Boss boss = ac as Boss;
        // When the interval passes, the boss orders an attack and picks a target on the other side
        // of x = 0. Range(1, 3) yields 1 or 2, so from x = 0.8 the target is -1 or -2;
        // Mathf.Sign(0) is 1, so from x = 0 the target is negative.
        if (mRandomTime > mRandomTime2) {
            boss.OrderAttack ();
            mRandomTime = 0.0f;
            mRandomTime2 = 1.5f;
            mTargetManeuverX = UnityEngine.Random.Range (1, 3) * -Mathf.Sign (boss.transform.position.x);
        }
        // Moves at most 2 units per scaled second toward the target.
        float x = Mathf.MoveTowards (boss.transform.position.x, mTargetManeuverX, 2 * actorDt);
        // Keeps the boss inside the scene: the left bound uses half of BoundSize.x and the right
        // bound half of BoundSize.z.
        boss.transform.position = new Vector3 (
            Mathf.Clamp (x, Game.SceneZero.x + boss.BoundSize.x / 2.0f, Game.SceneWidth - boss.BoundSize.z / 2.0f),
            boss.transform.position.y,
            boss.transform.position.z);
        return MOVE;
    }

    public static void MoveLeave (Actor ac, ActorBehavior next)
    {

    }

    #endregion

    #region MoveTwo
    public static void MoveEnter2 (Actor ac, ActorBehavior last)
    {
    }

    public static int MoveUpdate2 (Actor ac)
    {
        float actorDt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;
        // This shares mRandomTime with MoveUpdate, so switching between the two states carries the
        // elapsed time over.
        mRandomTime += actorDt;
        Boss boss = ac as Boss;
        if (mRandomTime > mRandomTime2) {
            boss.OrderAttack ();
            mRandomTime = 0.0f;
            mRandomTime2 = 1.0f;
            mTargetManeuverX = UnityEngine.Random.Range (1, 3) * -Mathf.Sign (boss.transform.position.x);
            // The z offset is 1 or 2 times a whole number from -100 to 99, times 0.01, so it lies
            // between -1.98 and 1.98.
            mTargetManeuverZ = UnityEngine.Random.Range (1, 3) * UnityEngine.Random.Range (-100, 100) * 0.01f;
        }
        float x = Mathf.MoveTowards (boss.transform.position.x, mTargetManeuverX, 2 * actorDt);
        // The z target is measured from the current z, so it moves along each frame and the boss
        // keeps drifting the same way until the clamp below stops it.
        float z = Mathf.MoveTowards (boss.transform.position.z, boss.transform.position.z + mTargetManeuverZ, 2 * actorDt);
        boss.transform.position = new Vector3 (
            Mathf.Clamp (x, Game.SceneZero.x + boss.BoundSize.x / 2.0f, Game.SceneWidth - boss.BoundSize.z / 2.0f),
            boss.transform.position.y,
            Mathf.Clamp (z, boss.PathEndPoint.z - 1, boss.PathEndPoint.z + 1));
        return MOVE2;
    }

    public static void MoveLeave2 (Actor ac, ActorBehavior next)
    {
    }
    #endregion
    #region  Attack

    public static void AttackEnter (Actor ac, ActorBehavior last)
    {

    }

    public static  int AttackUpdate (Actor ac)
    {
        float dt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;
        Boss boss = ac as Boss;
        //远程
        boss.IteraterEmiters (delegate(Emitter be, Spine.Bone bone) {
            Vector3 dir = GameScene.Singleton.mSuperMan.transform.position - boss.transform.position;
            Quaternion look = Quaternion.LookRotation (dir.normalized, Game.Up);
            be.SetOrientation (look.eulerAngles.y);
            (be).transform.localPosition = new Vector3 (bone.WorldX, bone.worldY, 0.0f);
            (be).OnGameUpdate (dt);
        });
        return ATTACK;
    }

    public static void AttackLeave (Actor ac, ActorBehavior next)
    {
    }
    #endregion
    #region  MoveNAttack
    public static void MoveNAttackEnter (Actor ac, ActorBehavior last)
    {

    }

    public static  int MoveNAttackUpdate (Actor ac)
    {
        float dt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;
        Boss boss = ac as Boss;
        // Screen points (0,0) and (Screen.width,0) are turned into world x values for the left and
        // right edges.
        Vector3 scenePosLeft = Camera.main.ScreenToWorldPoint(new Vector3(0,0,0)); 
        Vector3 scenePosRight = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0,0)); 

        // Ping-pong rule: within 1.5 of the right edge the target becomes the left edge, and
        // within 1.5 of the left edge it becomes the right. In between, the earlier target is
        // kept.
        if (boss.transform.position.x >= scenePosRight.x - 1.5f) {
            mTargetManeuver = scenePosLeft.x;
        } else if (boss.transform.position.x <= scenePosLeft.x + 1.5f) {
            mTargetManeuver = scenePosRight.x;
        }
        // The sweep speed is 1.5 units per scaled second, slower than the 2 used by the move
        // states.
        float x = Mathf.MoveTowards (boss.transform.position.x, mTargetManeuver, 1.5f * dt);
        boss.transform.position = new Vector3 (
            Mathf.Clamp (x, Game.SceneZero.x + boss.BoundSize.x / 2.0f, Game.SceneWidth - boss.BoundSize.z / 2.0f),
            boss.transform.position.y,
            boss.transform.position.z);
        //远程     
        boss.IteraterEmiters (delegate(Emitter be, Spine.Bone bone) {
            Vector3 dir = GameScene.Singleton.mSuperMan.transform.position - boss.transform.position;
            Quaternion look = Quaternion.LookRotation (dir.normalized, Game.Up);
            be.SetOrientation (look.eulerAngles.y);
            (be).transform.localPosition = new Vector3 (bone.WorldX, bone.worldY, 0.0f);
            (be).OnGameUpdate (dt);
        });
        return MOVE_ATTACK;
    }

    public static  void MoveNAttackLeave (Actor ac, ActorBehavior next)
    {
    }
    #endregion

    #region  TransForm
    /// <summary>
    /// The transform animation plays once, since loop is off, and TransFormUpdate keeps the state
    /// as it is.
    /// </summary>
    public static void TransFormEnter (Actor ac, ActorBehavior last)
    {
        Boss boss = ac as Boss;
        boss.ActorAnimator_.loop = false;
        boss.ActorAnimator_.SwitchAnimation (ACTOR_ANIMATION.TRANSFORM, 1.0f);

    }

    public static  int TransFormUpdate (Actor ac)
    {
        return TRANS_FORM;
    }

    public static void TransFormLeave (Actor ac, ActorBehavior next)
    {
    }
    #endregion  
    #region  Die	
    public static void DieEnter (Actor ac, ActorBehavior last)
    {
        Boss boss = ac as Boss;
        // The boss's abilities and all enemy bullets are cleared before the explosions are
        // scheduled.
        boss.ClearAbility ();
        GameScene.Singleton.mBattle.ClearEnemyAllBullet ();
        dieTimeDT = 4.0f; //Boss爆炸效果时间
        dieTime = 0.5f;
        EffectCount = 0;
        float dly = 0;
        if (!(boss.SmallDieEffect == string.Empty)) { //不空时的小爆炸
            // The delays add up across both loops. With both effects set, the small blasts fall at
            // 0.5, 1.0 and 1.5, the large ones at 1.8, 2.1, 2.4, 2.7 and 3.0, and the final blast
            // at 3.7.
            for (int i = 0; i < 3; i++) {
                dly = dly + 0.5f;
                // The x and z come from two separate random unit-sphere points, so the offset
                // stays flat but its length is not exactly the chosen 0.5 to 2.0 scale.
                Vector3 explodePos = new Vector3 (UnityEngine.Random.onUnitSphere.x, 0, UnityEngine.Random.onUnitSphere.z) * UnityEngine.Random.Range (0.5f, 2.0f);
                boss.SetExplodeSchedule (boss.SmallDieEffect, boss.transform.position + explodePos, dly, true);
            }
        }
        if (!(boss.NormalDieEffect == string.Empty)) {//不空时的大爆炸
            for (int i = 0; i < 5; i++) {
                dly = dly + 0.3f;
                // The large blasts land farther out, scaled by 2.5 to 5.0.
                Vector3 explodePos = new Vector3 (UnityEngine.Random.onUnitSphere.x, 0, UnityEngine.Random.onUnitSphere.z) * UnityEngine.Random.Range (2.5f, 5.0f);
                boss.SetExplodeSchedule (boss.NormalDieEffect, boss.transform.position + explodePos, dly, true);
            }
        }
        dly = dly + 0.7f;
        // The final DieEffect is scheduled at the boss's own position whether or not the other
        // effects exist, 0.7 after the last one scheduled.
        boss.SetExplodeSchedule (boss.DieEffect, boss.transform.position, dly, true);
    }


    public static int DieUpdate (Actor ac)
    {
        float actorDt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;
        dieTimeDT += actorDt;
        Boss boss = ac as Boss;
        // Each frame advances the scheduled explosions and the shake by scaled time, and the state
        // never changes here.
        boss.UpdateExplodeEffect (actorDt);
        boss.UpdateShake (actorDt);
        return DIE;
    }

    public static void DieLeave (Actor ac, ActorBehavior next)
    {
    }
    #endregion     
    #endregion
    #region  SomeUtility    
    public static float AngleBetweenVector3 (Vector3 a, Vector3 b)
    {
        // Gives the yaw from a to b in degrees, measured from +z toward +x and ignoring y. From
        // the origin, b = (1,0,0) gives 90 and b = (0,0,1) gives 0.
        return Mathf.Atan2 (b.x - a.x, b.z - a.z) * Mathf.Rad2Deg;
    }     
    #endregion
}
