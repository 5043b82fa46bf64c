/*
 * Runs tutorial events taken from KXTutorial.Singleton through a start, per-frame update and leave
 * cycle. A subclass calls UpdateEvents every frame. The first call only registers game-event
 * handlers. After that, with no current event it asks the Selector for a series at most every 0.2
 * unscaled seconds. Otherwise, while the event's scene and location match, WaitEnterEvent waits
 * for its trigger and InternalEvent_S sets up bubble, action, input blocking and freeze.
 * InternalEvent_U polls until something ends the event, and NextEvent then runs InternalEvent_L to
 * undo that setup and picks the next event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 引导事件的外部处理模块，负责更新引导事件、提供更多的操作指导
/// GUI 和输入是两回事：
/// 1、GUI 负责纯粹的图形表现（颜色、大小、位置）
/// 2、输入表示接收什么样的用户输入
/// 
/// 操作序列当中，每一步都可能会有输入操作要求，输入操作有以下几个特征：
/// 1、指定的按钮(依靠按钮本身的反射)
/// 2、无所谓什么按钮；
/// 
/// 外部处理模块动作：
/// 每个引导事件启动前都通找潜在的目标 Actor，找到后设置GUI位置，
/// GUI类型主要有两种：
/// 1、NGUI 的图片
/// 2、NGUI 的 Label ，把拆分分解后的引导文字分别放在一起
/// 外部处理模块需要处理的内容还有：设置游戏时间暂时冻结、释放
/// 
/// 所需的引导操作：
/// 1、按键操作：就是等待用户按下指定按键
/// 2、拖拽：现在写的拖拽
/// 3、等待一段时间
/// 
/// </summary>
public partial class KXTutorialEventProcessor : MonoBehaviour
{
	/// <summary>
	/// Result of a trigger check in WaitEnterEvent: Enter starts the current event now, Wait leaves
	/// it for a later update.
	/// </summary>
	public enum DelayEnterFlag : int
	{
		Enter = 0,
		Wait,
		Ignore,
	}

    public const int    ActionParamNum = 6;

    public const string Action_SuperMan_MoveTo = "SuperMan_MoveTo";

    #region  公共数据成员
    /// <summary>
    /// 显示图形界面的摄像机，主要用于在引导界面上显示指向闪烁的东西
    /// </summary>
    public Camera       GUICamera;
    #endregion

    #region 受保护的数据成员
    /// <summary>
    /// 保存引导Event 上下文验证信息
    /// </summary>
    public class GameEventSnapshot
    {
        /// <summary>
        /// InternalGameEventDel writes the received event type here, and InternalEvent_S resets it
        /// to 0. InternalEvent_U ends the event once it equals mExpectedGameEventId.
        /// </summary>
        public int  mGameEventId;
        public int  mExpectedGameEventId;
        public int  mIdParam;
        public int  mTypeParam;
        public Actor mAssoActor; 
    	
    }

    /// <summary>
    /// 引导临时载入的 GameObject ，不用反复载入
    /// Key 一般为 ID
    /// Value 根据 key 的意义一般为 Actor 或者完全自己控制的 script instance
    /// </summary>
    protected Dictionary<int, GameObject> mLoadedGameObjects = new Dictionary<int, GameObject>();

    /// <summary>
    /// 延迟一段时间后的下个事件触发倒计时
    /// </summary>
    protected float     mNextEventTimer = 0f;

    /// <summary>
    /// 游戏事件触发的检测器
    /// </summary>
    protected int       mGameEventTrigger = 0;

    /// <summary>
    /// 游戏事件是否已经触发了监听的游戏事件，一直为 true 直到事件切换
    /// </summary>
    protected bool      mGameEventTriggered = false;

    /// <summary>
    /// InternalGameEventDel records the awaited game event here; InternalEvent_S clears it.
    /// </summary>
    protected GameEventSnapshot mGameEventSnapshot = new GameEventSnapshot();

    /// <summary>
    /// Reset and filled from mPredGameEventParam only when mPredGameEvent is 9999; InternalEvent_U
    /// then ends the event as soon as Satisfy returns true.
    /// </summary>
    protected TutorialConditions mGameEventPredCond = new TutorialConditions();

    /// <summary>
    /// Bubble loaded by Dialogue_S for the running event; InternalEvent_L hides and destroys it,
    /// then nulls this field.
    /// </summary>
    protected TutorialBubble    mCurrentBubble = null;

    /// <summary>
    /// 引导事件执行的超时时间
    /// </summary>
    protected float     mTimedout = 0f;

    /// <summary>
    /// 输入冻结时间
    /// </summary>
    protected float     mInputFreezeTime = 0f;

    /// <summary>
    /// Unscaled seconds left before UpdateEvents asks for a new series again after StartEventSeries
    /// found none.
    /// </summary>
    protected float     mDelay2StartSeries = 0f;

    /// <summary>
    /// The first UpdateEvents call registers the handlers, sets this and returns false without
    /// handling any event.
    /// </summary>
    protected bool      mOneTimeInitialized = false;

    /// <summary>
    /// True once InternalEvent_S succeeded for the current event; UpdateEvents then polls
    /// InternalEvent_U instead of WaitEnterEvent. ResetEventParams clears it.
    /// </summary>
    protected bool      mEventEntered = false;

    /// <summary>
    /// Created on the first event with a custom action and reused for later ones.
    /// </summary>
    protected TutorialActions       mAction = null;

    protected TutorialBubble[]      mBubbles = new TutorialBubble[6];

    /// <summary>
    /// Wave index a Wave-triggered event waits for, parsed from its mTriggerParam; -1 when the
    /// event has no wave trigger.
    /// </summary>
    protected int                   mWaveTriggerIndex = -1;
    /// <summary>
    /// Set by SpecialGameEventProc and not cleared by ResetEventParams, so it carries over between
    /// events. For example, if wave 3 has already spawned, a later event waiting for wave 2 enters
    /// at once.
    /// </summary>
    protected int                   mLastSpawnWaveIndex = -1;

    /// <summary>
    /// 实际交互方面的数据
    /// </summary>
    private static bool     msDragLeft = false;
    private static bool     msDragRight = false;
    private static bool     msDragUp = false;
    private static bool     msDragDown = false;
    private static Vector2  msDragStartPos = Vector2.zero;
    private static Vector2  msDragPosNow = Vector2.zero;
    /// <summary>
    /// Per-direction drag totals, summed by OnDrag. They are static, so every processor instance
    /// shares them along with the flags above.
    /// </summary>
    private static float    msDragLeftAmount = 0f;
    private static float    msDragRightAmount = 0f;
    private static float    msDragUpAmount = 0f;
    private static float    msDragDownAmount = 0f;
    #endregion

    #region 公共方法供子类或其他代码使用
    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// GetLocationName and GetSceneName come from the subclass; LobbyTutorial, for example, returns
    /// Lobby.LocationName and "Lobby".
    /// </summary>
    public bool MatchLocationName(string l)
    {
        return GetLocationName() == l;
    }

    public bool MatchSceneName(string sn)
    {
        return GetSceneName() == sn;
    }

    /// <summary>
    /// 按钮点击的输入用这个
    /// </summary>
    /// <param name="btnName">点击的按钮名称</param>
    /// <returns>若不合预期返回 false</returns>
    protected virtual KXTutorial.PredRet OnClick(string btnName)
    {
        // Clicks during the freeze window are ignored; InternalEvent_U counts mInputFreezeTime
        // down each frame.
        if (mInputFreezeTime > 0)
        {
            return KXTutorial.PredRet.Ignore;
        }

        // With no current event the click is reported as Ignore.
        KXTutorial.PredRet ret = KXTutorial.PredRet.Ignore;
        var kxt = KXTutorial.Singleton;
        if (kxt.HasEvent)
        {
            if (kxt.CurEvent.mInputPred != null)
            {
                if (!kxt.CurEvent.mClickWithoutUI)
                {   // 普通 GUI 引导点击时名字必须匹配
                    if (!string.IsNullOrEmpty(kxt.CurEvent.mBubbleSpecBtnName))
                    {
                        if (kxt.CurEvent.mBubbleSpecBtnName != btnName)
                        {   // 名字不匹配则直接不处理该点击
                            return KXTutorial.PredRet.Fail;
                        }
                    }
                }

                // The event's predicate decides. Only Pass advances at once through NextEvent;
                // Fail and Ignore keep the event running.
                ret = kxt.CurEvent.mInputPred(btnName);
                if (ret == KXTutorial.PredRet.Pass)
                {
                    NextEvent();
                }
            }
            else
            {   // 一键过的引导
                // An event with no predicate reports Pass here, but NextEvent is not called from
                // this path.
                ret = KXTutorial.PredRet.Pass;
            }
        }

        return ret;
    }

    #endregion

    #region 实现类主要会使用的内部控制方法
    /// <summary>
    /// Delay events take their wait in seconds from mTriggerParam; for example, 1.5 gives
    /// mNextEventTimer 1.5. All other triggers get 0.
    /// </summary>
    private void DetermineDelayTime(TutorialEvent next)
    {
        if (next.mTrigger == TutorialEvent.Trigger.Delay)
        {
            mNextEventTimer = Convert.ToSingle(next.mTriggerParam);
        }
        else
        {
            mNextEventTimer = 0f;
        }
    }

    /// <summary>
    /// Clears per-event progress. mGameEventTrigger is cleared separately by InternalEvent_S and
    /// InternalEvent_L, and mLastSpawnWaveIndex is kept.
    /// </summary>
    private void ResetEventParams()
    {
        mWaveTriggerIndex = -1;
        mEventEntered = false;
        mInputFreezeTime = 0f;
        mTimedout = 0f;
    }

    /// <summary>
    /// 每个具体的子类可以自己初始化操作
    /// </summary>
    protected virtual void NextEvent()
    {
        var kxt = KXTutorial.Singleton;
        if (kxt.CurEvent == null)
        {
            return;
        }
        // The finished event is left first, so its bubble, handler, input block and time scale are
        // undone before the next event is set up.
        InternalEvent_L(kxt.CurEvent);
        KXDebug.Log("引导事件 " + kxt.CurEvent.mID + " 结束");

        ResetEventParams();

        // Null from the Selector means the series has no further event.
        TutorialEvent next = kxt.Selector.Next(kxt.CurEvent);
        if (next == null)
        {
            KXDebug.Log("引导事件系列 " + kxt.SeriesId + " 结束");
            kxt.EndSeries();    // 这一个事件系列已经跑完
            // With CurEvent null, the next UpdateEvents call goes back to asking for a new series.
            kxt.SetCurEvent(null);
        }
        else
        { 
            kxt.SetCurEvent(next);
            if (next.mTrigger == TutorialEvent.Trigger.Wave)
            {
                // Wave triggers store the wave index that WaitEnterEvent compares against
                // mLastSpawnWaveIndex.
                mWaveTriggerIndex = Convert.ToInt32(next.mTriggerParam);
            }
            DetermineDelayTime(next);
            // Zero delay, or a non-Delay trigger, tries to enter at once when the event's scene
            // and location are the current ones; else, or if the trigger is not met yet,
            // UpdateEvents keeps retrying.
            if (mNextEventTimer <= 0 && MatchSceneName(next.mSceneName) && MatchLocationName(next.mLocation))
            {   // 尝试立即启动下一个事件
                WaitEnterEvent(kxt);
            }
        }
    }

    /// <summary>
    /// 每个具体的子类可以自己初始化操作
    /// </summary>
    protected virtual bool StartEventSeries()
    {
        var kxt = KXTutorial.Singleton;
        // Clears state left by any earlier series before selecting.
        ResetEventParams();
        // 当前没有 Event 时
        if (kxt.Selector != null)
        {   // 使用 Selector 选通了一个新的 Event
            TutorialEvent first = kxt.Selector.SelectSeries(this);
            if (first != null)
            {   // 新的 Event 开始
                // The series is identified by the ID of its first event.
                kxt.SetSeriesId(first.mID);
                kxt.SetCurEvent(first);
                if (first.mTrigger == TutorialEvent.Trigger.Wave)
                {
                    mWaveTriggerIndex = Convert.ToInt32(first.mTriggerParam);
                }
                DetermineDelayTime(first);
                KXDebug.Log("启动引导事件系列 " + first.mID + " delay " + mNextEventTimer);
                // True means only that an event was chosen. Entry happens in later UpdateEvents
                // calls, once scene, location and trigger allow it.
                return true;
            }
        }

        // False makes UpdateEvents wait 0.2 unscaled seconds before asking again.
        return false;
    }

    /// <summary>
    /// 检查延迟后，确定下一个 Event
    /// </summary>
    /// <param name="kxt"></param>
    /// <returns>返回 true 表示新的 Event 已经进入启动阶段</returns>
    private bool WaitEnterEvent(KXTutorial kxt)
    {
        // Wait is the default, so a trigger that is not yet met leaves the event pending.
        DelayEnterFlag enterFlag = DelayEnterFlag.Wait;
        // 检查当前 Event 的开始方法
        switch (kxt.CurEvent.mTrigger)
        {
            case TutorialEvent.Trigger.Delay:
                // The delay only counts down while this method is called, that is, while the
                // event's scene and location match.
                enterFlag = DelayEnter();
                break;
            case TutorialEvent.Trigger.Wave:
                // -1 means no wave has spawned yet. For example, with mWaveTriggerIndex 2, spawns
                // of waves 0 and 1 keep waiting and wave 2 enters.
                if (mLastSpawnWaveIndex >= 0)
                {
                    if (mLastSpawnWaveIndex >= mWaveTriggerIndex)
                    {
                        enterFlag = DelayEnterFlag.Enter;
                    }
                    // else leave flag as the initial 
                }
                break;
            case TutorialEvent.Trigger.GameEvent:
                {
                    if (mGameEventTrigger == 0)
                    {
                        // The awaited event type is taken from mTriggerParam on the first call.
                        // SpecialGameEventProc sets mGameEventTriggered when that type arrives,
                        // and it only receives the six types registered in UpdateEvents.
                        mGameEventTrigger = Convert.ToInt32(kxt.CurEvent.mTriggerParam);
                    }
                    enterFlag = mGameEventTriggered ? DelayEnterFlag.Enter : DelayEnterFlag.Wait;
                }
                break;
            default:
                // Any other trigger enters at once.
                enterFlag = DelayEnterFlag.Enter;
                break;
        }
        if (enterFlag == DelayEnterFlag.Enter && kxt.CurEvent != null)
        {
            KXDebug.Log("引导事件 " + kxt.CurEvent.mID + " 启动");
            if (!InternalEvent_S(kxt.CurEvent))
            {
                KXDebug.LogWarning(KXDebug.Module.Common, "引导事件 " + kxt.CurEvent.mID + " 启动失败");
                // A failed start leaves and drops the event, so the next update tries to start a new
                // series.
                InternalEvent_L(kxt.CurEvent);
                kxt.SetCurEvent(null);
            }
            else
            {
                // Marks the event entered so UpdateEvents switches to polling InternalEvent_U.
                mEventEntered = true;
            }
        }
        // Stays false both while waiting and after a failed start.
        return mEventEntered;
    }

    /// <summary>
    /// 需要实现类定期调用该方法
    /// 用于观察当前引导事件的达成情况
    /// </summary>
    /// <returns>引导事件是否已经切换</returns>
    protected virtual bool UpdateEvents()
    {
        var kxt = KXTutorial.Singleton;

        if (!mOneTimeInitialized)
        {
            if (kxt.CurEvent != null)
            {
                // An event already current on the first call never went through StartEventSeries,
                // so its delay timer is set here.
                DetermineDelayTime(kxt.CurEvent);
            }
            // One handler serves all six event types; SpecialGameEventProc tells them apart by
            // type.
            Game.Singleton.RegisterEventHandler((int)FrameworkGameEvent.ACTOR_SPAWN, SpecialGameEventProc);
            Game.Singleton.RegisterEventHandler((int)FrameworkGameEvent.SUPERMAN_COLLIDE_WITH_ITEM, SpecialGameEventProc);
            Game.Singleton.RegisterEventHandler(GameEvent.EventType.WaveSpawn, SpecialGameEventProc);
            Game.Singleton.RegisterEventHandler((int)FrameworkGameEvent.ACTOR_DIE, SpecialGameEventProc);
            Game.Singleton.RegisterEventHandler((int)FrameworkGameEvent.DOUBLE_CLICK, SpecialGameEventProc);
            Game.Singleton.RegisterEventHandler((int)FrameworkGameEvent.ALL_WAVES_DIE, SpecialGameEventProc);
            mOneTimeInitialized = true;
            return false;
        }
        if (!kxt.HasEvent)
        {
            if (mDelay2StartSeries <= 0f)
            {
                if (!StartEventSeries())
                {
                    mDelay2StartSeries = 0.2f;  // 避免一直做 Query
                }
            }
            else
            {
                mDelay2StartSeries -= Time.unscaledDeltaTime;
            }
            return false;
        }
        // 开启了事件后
        if (!MatchSceneName(kxt.CurEvent.mSceneName) || !MatchLocationName(kxt.CurEvent.mLocation))
        {
            return false;
        }

        if (!mEventEntered)
        {   // 当前事件还未启动
            WaitEnterEvent(kxt);
        }
        else
        {
            // True from InternalEvent_U means the event is done, whether by timeout, game event,
            // press or its own hook.
            if (InternalEvent_U(kxt.CurEvent))
            {   // 开启了一个 Event 后的更新阶段
                NextEvent();
                return true;
            }
        }

        // Returns whether any event is current, not only whether it changed this frame.
        return kxt.HasEvent;
    }

    private void Dialogue_S(TutorialEvent e)
    {
        var kxt = KXTutorial.Singleton;
        // If no bubble loads, nothing below runs: the predicate and the tutorial mode are left
        // unchanged.
        var obj = kxt.LoadBubble(e.mBubbleStyle);

        if (obj != null)
        {
            mCurrentBubble = obj;
            // The camera is stored on the event before SetParam hands the event to the bubble.
            e.mGUICamera = GUICamera;
            mCurrentBubble.SetParam(e);
            e.mInputPred = null;
            // Other values leave mInputPred null, which OnClick treats as a one-click pass.
            switch (e.mInputPredMethod)
            {
                case TutorialEvent.InputPred.ClickPass:
                    e.mInputPred = BF_Pred_ClickPass;
                    break;
                case TutorialEvent.InputPred.ClickFail:
                    e.mInputPred = BF_Pred_ClickFail;
                    break;
                default:
                    break;
            }
            GameScene.Singleton.Switch2TutorialProc(true);
        }
    }

    /// <summary>
    /// Registered only for the event's mPredGameEvent; it records that the awaited event arrived.
    /// </summary>
    private void InternalGameEventDel(GameEvent ge)
    {
        mGameEventSnapshot.mGameEventId = ge.GetEventType();
    }

    private bool VerifyGameEventParam(GameEventSnapshot ges)
    {
        return true;
    }

    // 目前只监控出怪波次事件，为引导系列保存波次索引
    private void SpecialGameEventProc(GameEvent ge)
    {
        int evtBit = ge.GetEventType();
        switch (evtBit)
        {
            case GameEvent.EventType.WaveSpawn:
                {
                    // The cast relies on WaveSpawn events arriving as WaveSpawnEvent objects.
                    WaveSpawnEvent wse = ge as WaveSpawnEvent;
                    mLastSpawnWaveIndex = wse.mWaveIndex;
                }
                break;
            default:
                break;
        }
        var kxt = KXTutorial.Singleton;
        // mGameEventTrigger stays 0 until WaitEnterEvent stores the awaited type, so events
        // arriving before that are not counted.
        if (kxt.HasEvent && mGameEventTrigger == ge.GetEventType())
        {
            mGameEventTriggered = true;
        }       
    }

    /// <summary>
    /// 把引导数据对象转换成游戏中的真实动作
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    protected virtual bool InternalEvent_S(TutorialEvent e)
    {
        // Clears the trigger state that led to entry, so it cannot affect the next event's check.
        mGameEventTriggered = false;
        mGameEventTrigger = 0;
        // VerifyEvent fills in default press and drag handlers before the event is set up.
        if (!VerifyEvent(e))
        {
            return false;
        }

        if (e.mBubbleStyle != TutorialEvent.BubbleStyle.None)
        {
            Dialogue_S(e);
        }
        // 自定义动作
        if (!string.IsNullOrEmpty(e.mCustomAction))
        {
            if (mAction == null)
            {
                mAction = new TutorialActions();
            }

            mAction.Action_S(e);
        }
        else if (mAction != null)
        {
            // Events without a custom action clear the name, so Action_U does no movement for
            // them.
            mAction.ClearAction();
        }  
        
        mTimedout = e.mTimedout;
        mInputFreezeTime = e.mInputFreezeTime;
        var kxt = KXTutorial.Singleton;

        // A click handler is bound only when input is blocked and a bubble is shown.
        e.mOnClick = null;
        if (e.mInputBlockFlag != TutorialEvent.InputBlock.None)
        {
            if (e.mBubbleStyle != TutorialEvent.BubbleStyle.None)
            {
                e.mOnClick = OnClick;
            }

            if (e.mInputBlockFlag == TutorialEvent.InputBlock.FreezeTime)
            {
                // Only GameScene's time scale is set to 0, and InternalEvent_L sets it back to 1.
                GameScene.Singleton.SetGameTimeScale(0f);
            }
            
            kxt.SetBlockInput(true);
        }
        else
        {
            // Non-blocking events lose their predicate, so OnClick passes any click for them.
            e.mInputPred = null;
            kxt.SetBlockInput(false);
        }

        if (Game.Singleton.IsInCurrentState(GameState.States.Battle))
        {   // Battle 模式分心点击
            var gevt = new NotifyTutorialEvent();
            gevt.mEnterOrLeave = true;
            gevt.mRestoreInput = e.mInputBlockFlag != TutorialEvent.InputBlock.None;
            Game.Singleton.SendEvent(gevt, null, 0); 
        }

        mGameEventSnapshot.mExpectedGameEventId = 0;    // 0 表示没有需要监视的游戏事件
        mGameEventSnapshot.mGameEventId = 0;
         if (e.mMethod == TutorialEvent.PredMethod.GameEvent
             || e.mMethod == TutorialEvent.PredMethod.Both)
         {
            mGameEventPredCond.Reset();
             // 9999 selects condition-based completion, parsed from mPredGameEventParam.
             if (e.mPredGameEvent == 9999)
             {
                 mGameEventPredCond.Parse(e.mPredGameEventParam);
             }
            mGameEventSnapshot.mExpectedGameEventId = e.mPredGameEvent;
            // Paired with the UnregisterEventHandler call in InternalEvent_L for the same
            // mPredGameEvent.
            Game.Singleton.RegisterEventHandler(e.mPredGameEvent, InternalGameEventDel);
         }

         if (e.mStart != null)
         {
             // A custom start hook decides success; false makes WaitEnterEvent leave and drop the
             // event.
             return e.mStart(e);
         }

        return true;
    }

    /// <summary>
    /// 处理各个 Event 的打断条件
    /// </summary>
    /// <param name="e"></param>
    /// <returns>返回 true 则自动切换到下一个 Event ，传入的 Event 不会再被轮询到</returns>
    protected virtual bool InternalEvent_U(TutorialEvent e)
    {
        // 强制超时的判断到这里
        if (mTimedout > 0)
        {
            // Engine time: FreezeTime zeroes only GameScene's own time scale, so the timeout still
            // counts down.
            mTimedout -= Time.deltaTime;
            // An expired timeout ends the event in the same way as meeting its goal: NextEvent
            // follows.
            if (mTimedout <= 0)
            {
                return true;
            }
        }

        if (mAction != null)
        {
            // Action_U is called each frame to move the custom action along; its return value does
            // not end the event.
            if (mAction.Action_U(e))
            {
            }
        }
        
        if (e.mMethod == TutorialEvent.PredMethod.GameEvent
             || e.mMethod == TutorialEvent.PredMethod.Both)
        {
            if (e.mPredGameEvent == 9999
                && mGameEventPredCond.Satisfy())
            {
                return true;
            }
            // mGameEventId was reset to 0 on entry, so equality here means InternalGameEventDel
            // received the awaited type since then.
            if (mGameEventSnapshot.mGameEventId == mGameEventSnapshot.mExpectedGameEventId
                && VerifyGameEventParam(mGameEventSnapshot))
            {
                return true;
            }
        }
        
        // Also engine time, which FreezeTime blocking does not stop, so the freeze time runs out.
        mInputFreezeTime -= Time.deltaTime;
        if (e.mMethod == TutorialEvent.PredMethod.Input
            || e.mMethod == TutorialEvent.PredMethod.Both)
        {
            // Screen-press completion needs a bubble-less click event, blocked input and an
            // expired freeze window.
            if (e.mClickWithoutUI 
                && e.mInputBlockFlag != TutorialEvent.InputBlock.None
                && mInputFreezeTime <= 0)
            {
                if (BF_PressedOnScreen_ClickGuide_U(e))
                {
                    return true;
                }
            }
        }

        if (e.mUpdate != null)
        {
            // The event's own update hook has the final say when no earlier check ended it.
            return e.mUpdate(e);
        }
        return false;
    }

    /// <summary>
    /// 清除 Event 的现场
    /// 某些情况下，子类需要在这里调用 BlockingInput
    /// </summary>
    /// <param name="e"></param>
    protected virtual void InternalEvent_L(TutorialEvent e)
    {
        // Cleared so that a trigger caught for this event cannot enter the next one.
        mGameEventTriggered = false;
        mGameEventTrigger = 0;
        if (e.mBubbleStyle != TutorialEvent.BubbleStyle.None && mCurrentBubble != null)
        {
            mCurrentBubble.Hide();
            Destroy(mCurrentBubble.gameObject);
            mCurrentBubble = null;
            // Leaves tutorial mode only when a bubble was actually shown and removed.
            GameScene.Singleton.Switch2TutorialProc(false);
        }

        if (mAction != null)
        {
            mAction.Action_L(e);
        }

        if (Game.Singleton.IsInCurrentState(GameState.States.Battle))
        {   // Battle 模式分心点击
            var gevt = new NotifyTutorialEvent();
            gevt.mEnterOrLeave = false;
            // Mirrors the enter notice sent by InternalEvent_S, with mEnterOrLeave false.
            gevt.mRestoreInput = e.mInputBlockFlag != TutorialEvent.InputBlock.None;
            Game.Singleton.SendEvent(gevt, null, 0);
        }
        if (e.mMethod == TutorialEvent.PredMethod.GameEvent
             || e.mMethod == TutorialEvent.PredMethod.Both)
        {
            Game.Singleton.UnregisterEventHandler(e.mPredGameEvent, InternalGameEventDel);
        }
        // Input is unblocked for every event, whether or not it blocked input.
        KXTutorial.Singleton.SetBlockInput(false);

        if (e.mInputBlockFlag == TutorialEvent.InputBlock.FreezeTime)
        {
            // The time scale is restored to 1 rather than to its value before the freeze.
            GameScene.Singleton.SetGameTimeScale(1f);
        }

        if (e.mEnd != null)
        {
            e.mEnd(e);
        }
    }

    /// <summary>
    /// 补充设置引导事件的输出验证逻辑
    /// </summary>
    /// <param name="e"></param>
    protected virtual bool VerifyEvent(TutorialEvent e)
    {
        // Only missing handlers are filled in, so handlers set on the event are kept; the result
        // is always true.
        if (e.mOnPress == null)
        {
            e.mOnPress = OnPress;
        }

        if (e.mOnDragStart == null)
        {
            e.mOnDragStart = OnDragStart;
        }

        if (e.mOnDrag == null)
        {
            e.mOnDrag = OnDrag;
        }

        if (e.mOnDragEnd == null)
        {
            e.mOnDragEnd = OnDragEnd;
        }
        
        return true;
    }

    protected DelayEnterFlag DelayEnter()
    {
        // Engine time, so a Delay trigger counts down even while GameScene's time scale is 0.
        mNextEventTimer -= Time.deltaTime;
        // For example, a 1.5 s delay with 0.5 s frames enters on the third call.
        return mNextEventTimer <= 0f ? DelayEnterFlag.Enter : DelayEnterFlag.Wait;
    }

    /// <summary>
    /// 不会与 mOnClick 共用，一般操作方法是：用带招牌图形的背景覆盖不能操作的地方， mOnClick 设置为 BF_Pred_ClickPass，BF_Pred_ClickFail
    /// 当用户引导点击时，引导会变成不能处理了
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    protected virtual bool BF_PressedOnScreen_ClickGuide_U(TutorialEvent e)
    {
        // Any press counts; MouseInputInValidArea then decides whether its position is accepted.
        if (RawInput.IsPressed())
        {
            Vector2 fingerPos = RawInput.GetFingerPos();
            return KXTutorial.Singleton.MouseInputInValidArea(fingerPos);
        }
        return false;
    }

    /// <summary>
    /// 这两个函数可以作为 e.mInputPred 的方法使用
    /// </summary>
    /// <param name="btnName"></param>
    /// <returns></returns>
    protected KXTutorial.PredRet BF_Pred_ClickPass(string btnName)
    {
        // Always Pass, so OnClick advances on any click that already matched the bubble's button
        // name.
        return KXTutorial.PredRet.Pass;
    }

    /// <summary>
    /// Always Fail, so clicks never advance the event through OnClick.
    /// </summary>
    protected KXTutorial.PredRet BF_Pred_ClickFail(string btnName)
    {
        return KXTutorial.PredRet.Fail;
    }

    #endregion

    #region 辅助的目标行为方法
    /// <summary>
    /// 方法定义为静态方法，方便各个子类重用
    /// </summary>
    /// <param name="e"></param>
    public static bool DragLRUD_S(TutorialEvent e)
    {
        // Clears all flags and totals. The true result is what InternalEvent_S treats as a
        // successful start when this is an event's mStart.
        msDragLeft = msDragRight = msDragUp = msDragDown = false;
        msDragUpAmount = msDragDownAmount = msDragRightAmount = msDragLeftAmount = 0;
        return true;
    }

    public static bool DragLRUD_U(TutorialEvent e)
    {
        // Done only after the required amount has been dragged in all four directions.
        return msDragLeft && msDragRight && msDragUp && msDragDown;
    }

    public static void DragLRUD_L(TutorialEvent e)
    {

    }

    public static void OnPress(TutorialEvent e)
    {

    }

    public static void OnDragStart(TutorialEvent e)
    {
        msDragStartPos = RawInput.GetFingerPos();
        // The last sample starts at the press point, so the first OnDrag measures from there.
        msDragPosNow = msDragStartPos;
    }

    public static void OnDrag(TutorialEvent e)
    {
        Vector2 fingerPos = RawInput.GetFingerPos();
        // Deltas are taken between samples, so back-and-forth motion counts in both directions.
        // With mDragAmount 100, dragging from x 0 to -60 and then to 50 gives left 60 and right
        // 110, which sets only msDragRight.
        Vector2 delta = fingerPos - msDragPosNow;
        msDragPosNow = fingerPos;
        // A zero or negative mDragAmount skips accumulation, so no flag is set.
        if (e.mDragAmount > 0)
        {
            if (delta.x < 0)
            {
                msDragLeftAmount += Mathf.Abs(delta.x);
            }
            else if (delta.x > 0)
            {
                msDragRightAmount += delta.x;
            }
            if (delta.y < 0)
            {
                msDragDownAmount += Mathf.Abs(delta.y);
            }
            if (delta.y > 0)
            {
                msDragUpAmount += delta.y;
            }
            if (msDragLeftAmount >= e.mDragAmount)
            {
                msDragLeft = true;
            }
            if (msDragRightAmount >= e.mDragAmount)
            {
                msDragRight = true;
            }
            if (msDragDownAmount >= e.mDragAmount)
            {
                msDragDown = true;
            }
            if (msDragUpAmount >= e.mDragAmount)
            {
                msDragUp = true;
            }
        }
    }

    public static void OnDragEnd(TutorialEvent e)
    {

    }
    #endregion

}
