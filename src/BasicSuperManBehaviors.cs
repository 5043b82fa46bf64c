/*
 * Drives the hero through a table-driven state machine. InitializeFSM registers enter, update and
 * leave callbacks under each state id. Every update callback returns the id the machine should
 * hold next. On entry the hero flies in under SPAWN, plays its transform animation once under
 * TRANS_FORM, and goes back to SPAWN to glide to the stay point and then to IDLE. The attack
 * states tick the emitters, and reaching attack4 enters a timed rage state that later falls back
 * to normal attack. Drag tracking, the spawn phase flag and the rage and transform timers are
 * static fields, so every hero using these callbacks shares them.
 */
using UnityEngine;

/// <summary>
/// 超人属性类
/// </summary>
public class BasicSuperManBehaviors : ActorBehaivorProvider
{
    /// <summary>
    /// State ids. An update callback keeps its state by returning its own id and moves to another
    /// state by returning that state's id.
    /// </summary>
    public const int IDLE = 1;
    public const int SPAWN = 0;
    public const int TRANS_FORM = 2;
    public const int DIE = 3;

    public const int MOVE = 4;
    public const int ATTACK = 5;
    public const int MOVE_ATTACK = 6;
    public const int RAGE_ATTACK = 7;
    public const int RAGE_MOVE_ATTACK = 8;

    /// <summary>
    /// Both rage states share RageEnter and RageLeave and differ only in their update callback.
    /// </summary>
    public override bool InitializeFSM(ActorBehaviorFSM fsm)
    {
        fsm.InitialAddBehavior(new ActorBehavior(SPAWN, SpawnEnter, SpawnUpdate, SpawnLeave, null, "Spawn"));

        fsm.InitialAddBehavior(new ActorBehavior(IDLE, IdleEnter, IdleUpdate, IdleLeave, null, "Idle"));
        fsm.InitialAddBehavior(new ActorBehavior(MOVE, MoveEnter, MoveUpdate, MoveLeave, null, "Move"));
        fsm.InitialAddBehavior(new ActorBehavior(ATTACK, AttackEnter, AttackUpdate, AttackLeave, null, "Attack"));

        fsm.InitialAddBehavior(new ActorBehavior(MOVE_ATTACK, MoveNAttackEnter, MoveNAttackUpdate, MoveNAttackLeave, null, "MoveNAttack"));
        fsm.InitialAddBehavior(new ActorBehavior(RAGE_ATTACK, RageEnter, RageAttackUpdate, RageLeave, null, "RAGE_ATTACK"));
        fsm.InitialAddBehavior(new ActorBehavior(RAGE_MOVE_ATTACK, RageEnter, RageMoveAttaackUpdate, RageLeave, null, "RAGE_MOVE_ATTACK"));

        fsm.InitialAddBehavior(new ActorBehavior(TRANS_FORM, TransFormEnter, TransFormUpdate, TransFormLeave, null, "Transform"));
        fsm.InitialAddBehavior(new ActorBehavior(DIE, DieEnter, DieUpdate, DieLeave, null, "DIE"));

        // SMback is static, so clearing it makes the next spawn start in the fly-in phase whatever
        // an earlier hero left behind.
        SMback = false;

        return true;
    }

    public override void Reset()
    {
    }

    #region IDLE state

    /// <summary>
    /// Emitter objects are switched off while idle, so no shots are fired, and IdleLeave switches
    /// them back on.
    /// </summary>
    public static void IdleEnter(Actor ac, ActorBehavior last)
    {
        SuperMan sm = ac as SuperMan;

        sm.IteraterEmiters(delegate(Emitter be) { be.gameObject.SetActive(false); });


    }

    /// <summary>
    /// IDLE never leaves on its own; only an outside switch moves the hero out of it.
    /// </summary>
    public static int IdleUpdate(Actor ac)
    {
        return IDLE;
    }

    public static void IdleLeave(Actor ac, ActorBehavior next)
    {
        SuperMan sm = ac as SuperMan;

        sm.IteraterEmiters(delegate(Emitter be) { be.gameObject.SetActive(true); });
    }

    #endregion

    #region SPAWN state

    public static void SpawnEnter(Actor ac, ActorBehavior last)
    {
       
    }

    /// <summary>
    /// False means the fly-in phase of SPAWN, and true means the glide back to the stay point after
    /// the transform.
    /// </summary>
    private static bool SMback = false;
    /// <summary>
    /// World point of the last raycast hit under the pointer, which is the origin of each drag
    /// delta.
    /// </summary>
    static Vector3 msLastDraggingPos = Vector3.zero;
    static float msDraggingDelay = DraggingDelay;

    /// <summary>
    /// Uses the scaled delta of the hero's own time scale times the scene delta.
    /// </summary>
    public static int SpawnUpdate(Actor ac)
    {
        SuperMan sm = ac as SuperMan;

        float dt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;
        Vector3 stayPos = GameScene.Singleton.SuperStayPoint;

        if (SMback == true)
        {
            // Glides toward the stay point at 8 units per second and switches to IDLE once within
            // 0.1 of it.
            if (Vector3.Distance(sm.transform.position, stayPos) > 0.1f)
            {
                Vector3 dir2StayPos = (stayPos - sm.transform.position).normalized;
                sm.transform.position += dir2StayPos * 8f * dt;
            }
            else
            {
                SMback = false;
                return IDLE;
            }

            
            
        }
        else
        {
            // Flies forward at 10 units per second until z passes one tenth of the stay point's z.
            // For example, with a stay z of 20 the threshold is 2. SMback is set before the switch
            // to TRANS_FORM so that the later return to SPAWN resumes in the glide-back phase.
            if (sm.transform.position.z <= (stayPos * 0.1f).z)
            {
                sm.transform.position += Vector3.forward * 10f * dt;
            }
            else 
            {
                SMback = true;
                return TRANS_FORM;
            }
        }
        
        return SPAWN;
    }

    public static void SpawnLeave(Actor ac, ActorBehavior next)
    {
       
    }

    #endregion
    
    /// <summary>
    /// Restores the full drag delay and, if the pointer is held, re-seeds the drag origin from a
    /// fresh raycast so the next delta is not measured from a stale point.
    /// </summary>
    public static void RestoreGlobalBehaviorParams(bool restoreInput)
    {
        if (restoreInput)
        {
            msDraggingDelay = DraggingDelay;
            if (RawInput.IsPressing())
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    msLastDraggingPos = hit.point;
                }
            }
        }
    }

    /// <summary>
    /// Seconds the pointer must be held over a hit before dragging moves the hero.
    /// </summary>
    const float DraggingDelay = 0.4f;

    private static void UpdateDragging(SuperMan superMan, float dt)
    {
        bool isInteractable = true;
        KXTutorial tutorial = KXTutorial.Singleton;
        // While a tutorial event blocks input, dragging is allowed only for the ExceptSuperMan
        // flag. The press-seeding branch below is skipped in that case.
        if (tutorial.HasEvent && tutorial.IsInputBlocked)
        {
            isInteractable = ((tutorial.CurEvent.mInputBlockFlag == TutorialEvent.InputBlock.ExceptSuperMan) ? true : false);
        }
        else if (RawInput.IsPressed() && GameScene.Singleton.GameTimeScale != 0)
        {
            // A new press cuts the delay to a tenth, 0.04 s, and seeds the origin at the touch
            // point, so the first move measures from where the finger landed.
            msDraggingDelay = DraggingDelay * 0.1f;
            RaycastHit pressHit;
            Ray pressRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(pressRay, out pressHit))
            {
                msLastDraggingPos = pressHit.point;
            }
        }

        if (isInteractable)
        {
            if (RawInput.IsPressing() && GameScene.Singleton.GameTimeScale != 0)
            {
                Vector3 _currPoint = Input.mousePosition;

                // On mobile the first touch is read instead of the mouse position.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    _currPoint = Input.touches[0].position;
                }

                Ray ray = Camera.main.ScreenPointToRay(_currPoint);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (msDraggingDelay > 0)
                    {
                        // The delay counts down with Unity's unscaled frame time, not with the
                        // hero's time scale.
                        msDraggingDelay -= Time.deltaTime;
                    }

                    if (msDraggingDelay <= 0)
                    {
                        // Moves by the finger's world delta scaled by MoveSpeed. For example, a
                        // 0.5 unit move in x with MoveSpeed 2 shifts the hero 1 unit.
                        Vector3 draggingVec = superMan.transform.position + (hit.point - msLastDraggingPos) * superMan.MoveSpeed;

                        // The world points at the left and right screen edges bound x. The height
                        // is forced to 0, and z is clamped between Game.SceneZero.y and
                        // Game.SceneHeight.
                        Vector3 sceneBottomLeft = Camera.main.ScreenToWorldPoint(Vector3.zero);
                        Vector3 sceneTopRight = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width);

                        superMan.transform.position = new Vector3(
                                                Mathf.Clamp(draggingVec.x, sceneBottomLeft.x, sceneTopRight.x),
                                                0f,
                                                Mathf.Clamp(draggingVec.z, Game.SceneZero.y, Game.SceneHeight));

                        // Advancing the origin every frame keeps each delta incremental rather
                        // than cumulative.
                        msLastDraggingPos = hit.point;
                    }
                }
            }
        }
        else
        {
            // Blocked input restores the full delay, so resuming requires holding for 0.4 s again.
            msDraggingDelay = DraggingDelay;
        }
    }

    #region MOVE state

    /// <summary>
    /// Movement without firing: the emitters are disabled here and re-enabled in MoveLeave.
    /// </summary>
    public static void MoveEnter(Actor ac, ActorBehavior last)
    {
        ac.ActorAnimator_.SwitchAnimation(MOVE_ATTACK, 1);

        SuperMan sm = ac as SuperMan;

        sm.IteraterEmiters(delegate(Emitter be) { be.gameObject.SetActive(false); });
    }

    public static int MoveUpdate(Actor ac)
    {
        float dt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;

        UpdateDragging((SuperMan)ac, dt);

        return MOVE;
    }

    public static void MoveLeave(Actor ac, ActorBehavior next)
    {
        SuperMan sm = ac as SuperMan;

        sm.IteraterEmiters(delegate(Emitter be) { be.gameObject.SetActive(true); });
    }

    #endregion

    #region ATTACK state

    public static void AttackEnter(Actor ac, ActorBehavior last)
    {
        ac.ActorAnimator_.SwitchAnimation(MOVE_ATTACK, 1);
    }

    /// <summary>
    /// Ticks every emitter with the scaled delta. Reaching attack4 switches into rage.
    /// </summary>
    public static int AttackUpdate(Actor ac)
    {
        SuperMan sm = ac as SuperMan;

        float dt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;

        sm.IteraterEmiters(delegate(Emitter be) { be.OnGameUpdate(dt); });

        if (sm.attackState == SuperMan.AttackState.attack4)
        {
            sm.BehaviorFSM.Switch2(RAGE_ATTACK, false);
            return RAGE_ATTACK;
        }

        return ATTACK;
    }

    public static void AttackLeave(Actor ac, ActorBehavior next)
    {
    }

    #endregion

    #region MOVE_ATTACK state

    public static void MoveNAttackEnter(Actor ac, ActorBehavior last)
    {
    }

    /// <summary>
    /// On the frame that switches into rage, dragging is skipped.
    /// </summary>
    public static int MoveNAttackUpdate(Actor ac)
    {
        SuperMan sm = ac as SuperMan;

        float dt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;

        sm.IteraterEmiters(delegate(Emitter be) { be.OnGameUpdate(dt); });

        if (sm.attackState == SuperMan.AttackState.attack4)
        {
            sm.BehaviorFSM.Switch2(RAGE_MOVE_ATTACK, false);
            return RAGE_MOVE_ATTACK;
        }

        UpdateDragging(sm, dt);

        return MOVE_ATTACK;
    }

    public static void MoveNAttackLeave(Actor ac, ActorBehavior next)
    {
    }

    #endregion

    /// <summary>
    /// Remaining rage time in game seconds, shared by both rage states.
    /// </summary>
    private static float mRageDT = 0;
    #region RageAttack state

    /// <summary>
    /// Spawns the rage effect at the camera's ground position, starts the timer, raises the score
    /// multiplier by one and shows PowerMax_Effect.
    /// </summary>
    public static void RageEnter(Actor ac, ActorBehavior last)
    {
        SuperMan sm = ac as SuperMan;

        sm.ActorAnimator_.SwitchAnimation(RAGE_ATTACK, 1);

        // 建立rage的技能特效
        UnityEngine.GameObject be = AssetsManager.Singleton.LoadGameObjectByResType("Rage_Active", AssetsManager.RestType2PathName(AssetsManager.ResType.Effect), AssetsManager.ResType.Effect, true, false);
        SpecialEffect seffect = be.GetComponent<SpecialEffect>();

        // The effect is placed and initialized only if the loaded object carries a SpecialEffect.
        if (seffect != null)
        {
            be.transform.position = new Vector3(Camera.main.transform.position.x, 0, Camera.main.transform.position.z);
            seffect.PrefabName = "Rage_Active";
            seffect.Initialize();
        }

        mRageDT = sm.RageDurationTime;

        //Rage 过程
        sm.AddMultipleScore(1);
        
        // RageLeave uses this object's active flag as the marker for undoing the multiplier raise.
        if (!sm.PowerMax_Effect.activeSelf)
            sm.PowerMax_Effect.SetActive(true);

    }

    public static int RageAttackUpdate(Actor ac)
    {
        SuperMan sm = ac as SuperMan;

        float dt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;

        sm.IteraterEmiters(delegate(Emitter be) { be.OnGameUpdate(dt); });
        
        // For example, a RageDurationTime of 5 ends rage after about 5 s at time scale 1, and a
        // slower SelfTimeScale stretches it.
        mRageDT -= dt;

        // On expiry both attack-state fields drop to attack3, so AttackUpdate does not re-enter
        // rage at once.
        if(mRageDT <= 0 && sm.attackState == SuperMan.AttackState.attack4 && sm.attackState == SuperMan.AttackState.attack4)
        {
            sm.ActorAnimator_.SwitchAnimation(RAGE_ATTACK, 1);
            sm.mAttackState = SuperMan.AttackState.attack3;
            sm.attackState = SuperMan.AttackState.attack3;

            return ATTACK;
        }
        
        return RAGE_ATTACK;
    }

    /// <summary>
    /// Same timing as RageAttackUpdate, but it returns to MOVE_ATTACK and keeps dragging while rage
    /// lasts.
    /// </summary>
    public static int RageMoveAttaackUpdate(Actor ac)
    {
        SuperMan sm = ac as SuperMan;

        float dt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;

        sm.IteraterEmiters(delegate(Emitter be) { be.OnGameUpdate(dt); });
        
        mRageDT -= dt;

        if (mRageDT <= 0 && sm.attackState == SuperMan.AttackState.attack4 && sm.attackState == SuperMan.AttackState.attack4)
        {
            sm.ActorAnimator_.SwitchAnimation(MOVE_ATTACK, 1);
            sm.mAttackState = SuperMan.AttackState.attack3;
            sm.attackState = SuperMan.AttackState.attack3;

            return MOVE_ATTACK;
        }

        UpdateDragging(sm, dt);

        return RAGE_MOVE_ATTACK;
    }

    /// <summary>
    /// Undoes the multiplier raise and hides the effect only if the effect is still showing.
    /// </summary>
    public static void RageLeave(Actor ac, ActorBehavior next)
    {
        SuperMan sm = ac as SuperMan;

        if (sm.PowerMax_Effect.activeSelf)
        {
            sm.AddMultipleScore(-1);
            sm.PowerMax_Effect.SetActive(false);
        }
    }

    #endregion

    #region TRANS_FORM state

    /// <summary>
    /// Plays the transform animation once, non-looping, and records the duration of track 0's
    /// current animation as the time to wait.
    /// </summary>
    public static void TransFormEnter(Actor ac, ActorBehavior last)
    {
        SuperMan sa = ac as SuperMan;
        sa.ActorAnimator_.SpineAnim.loop = false;
        sa.ActorAnimator_.SwitchAnimation(TRANS_FORM, 1);

        mTransFormDT = 0;
        mTransFormTime = sa.ActorAnimator_.SpineAnim.state.GetCurrent(0).Animation.Duration;
    }
    private static float mTransFormDT = 0f;
    private static float mTransFormTime = 0f;
    public static int TransFormUpdate(Actor ac)
    {
        float dt = ac.SelfTimeScale * GameScene.Singleton.TimeDelta;
        mTransFormDT += dt ;

        // After the animation ends, the ready signal is scheduled 0.2 s later and SPAWN resumes in
        // its glide-back phase.
        if (mTransFormDT > mTransFormTime)
        {
            Timer.Singleton.SetSchedule(0.2f, (Schedule s) =>
            {
                GameScene.Singleton.ShowReadyGo();
            });
            return SPAWN;
        }

        return TRANS_FORM;
    }

    public static void TransFormLeave(Actor ac, ActorBehavior next)
    {
    }

    #endregion

    #region DIE state

    /// <summary>
    /// DIE does nothing and holds itself until an outside switch.
    /// </summary>
    public static void DieEnter(Actor ac, ActorBehavior last)
    {
    }

    public static int DieUpdate(Actor ac)
    {
        return DIE;
    }
    public static void DieLeave(Actor ac, ActorBehavior next)
    {
    }

    #endregion
}
