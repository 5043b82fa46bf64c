/*
 * Performs a tutorial event's custom action, parsed from its mCustomAction text, across the
 * processor's start, update and leave calls. Action_S splits the text, stores the action's
 * parameters and starts it at once. Action_U advances it each frame and latches Finished, and
 * Action_L clears that latch. The actions only run in the Battle state: moving the hero, switching
 * heroes, or showing a UI node.
 */
using UnityEngine;

/// <summary>
/// 自定义引导动作
/// 反射必须带 TutorialEvent 引用作为参数
/// 目前反射的参数通过传入 TutorialEvent 的时候根据字符分析，一旦分析了，参数就都保存在此，每次使用只要参数设置正确即可
/// </summary>
public class TutorialActions
{
    public const int ActionParamNum = 6;

    public const string Action_SuperMan_MoveTo = "SuperMan_MoveTo";
    public const string Action_SuperMan_Switch = "SuperMan_Switch";
    public const string Action_UI_Show = "UI_Show";

    private int mActionAfterSwitchGangID;
    private int mBeforeSwitchGangID;
    private int mActionAfterSwitchState;

    private string mUIName;

    /// <summary>
    /// Selects the branch used in StartAction and Action_U; ClearAction empties it, so no branch
    /// matches.
    /// </summary>
    private string mActionName = string.Empty;

    private bool mActionFinished = false;

    private SuperMan mSuperMan;

    /// <summary>
    /// The hero that is active after a switch, moved forward while the old one steps aside.
    /// </summary>
    private SuperMan mNewSuperMan;

    private float mTimeDt = 0;

    private Vector3 mDestination;

    // 这一组用来传递 action 的参数
    private string[] mActionVarStr = new string[ActionParamNum];
    private int[] mActionVarI = new int[ActionParamNum];
    private Vector3 mActionVelocVar = Vector3.zero;
    private Vector3 mActionPosVar = Vector3.zero;
    private Vector3 mActionPosVar2 = Vector3.zero;
    /// <summary>
    /// For the move action, x holds the duration in seconds and y the elapsed time.
    /// </summary>
    private Vector3 mActionTimeVar = Vector3.zero;

    public bool Finished
    {
        get { return mActionFinished; }
    }

    public void Action_S(TutorialEvent e)
    {
        mActionFinished = false;
        mActionName = "Unknown";
        // Elapsed time restarts at 0, so each new action lerps from its start.
        mActionPosVar = mActionPosVar2 = mActionVelocVar  = Vector3.zero;
        mActionTimeVar = Vector3.zero;
        for (int i = 0; i < mActionVarStr.Length; ++i)
        {
            mActionVarStr[i] = mActionName;
        }
        for (int i = 0; i < mActionVarI.Length; ++i)
        {
            mActionVarI[i] = -1;
        }
        if (!string.IsNullOrEmpty(e.mCustomAction))
        {   // "方法名｜参数1｜参数2｜参数3｜..."
            string[] fields = e.mCustomAction.Split('|');
            // Seven fields, the name plus ActionParamNum parameters, are required. Shorter text
            // leaves the name "Unknown" and starts nothing. Convert throws on non-numeric fields.
            if (fields != null && fields.Length >= 7)
            {
                mActionName = fields[0];
                switch (mActionName)
                {
                    case Action_SuperMan_MoveTo:
                        mActionPosVar.x = System.Convert.ToSingle(fields[1]);
                        mActionPosVar.y = System.Convert.ToSingle(fields[2]);
                        mActionTimeVar.x = System.Convert.ToSingle(fields[3]);
                        break;
                    case Action_SuperMan_Switch:
                        mActionAfterSwitchGangID = System.Convert.ToInt32(fields[1]);
                        mActionAfterSwitchState = System.Convert.ToInt32(fields[2]);
                        break;
                    case Action_UI_Show:
                        mUIName = fields[1];
                        break;
                }
                // Started right after parsing, so the action's setup runs when the event is
                // entered.
                StartAction();
            }
        }
    }

    void StartAction()
    {
        if (Game.Singleton.IsInCurrentState(GameState.States.Battle)) 
        {
            if (mActionName == Action_SuperMan_MoveTo) 
            {
                // The duration divides the lerp in Action_U, so zero or less is rejected and the
                // action cleared before it could divide by zero.
                if (mActionTimeVar.x <= 0) 
                {
                    Debug.LogError("错误的时间参数，用于" + mActionName);
                    ClearAction();
                    return;
                }
                mActionPosVar = Game.Singleton.StandWHPt2ScreenPt(mActionPosVar);
                Vector3 target = Camera.main.ScreenToWorldPoint(mActionPosVar);
                mActionPosVar = GameScene.Singleton.mSuperMan.transform.position;
                target.y = mActionPosVar.y;
                mActionPosVar2 = target;
            }
            else if (mActionName == Action_SuperMan_Switch)
            {
                // State 0 starts a switch: the old hero walks to 2 units beside the stay point, on
                // the side where he already is, and the hero is replaced. Other states reuse
                // mSuperMan from an earlier state-0 switch and send it back.
                if (mActionAfterSwitchState == 0)
                {
                    mTimeDt = 0f;
                    mSuperMan = GameScene.Singleton.mSuperMan;
                    Vector3 standpoint = GameScene.Singleton.SuperStayPoint;
                    mSuperMan.BehaviorFSM.Switch2((int)SuperMan.States.Walk);
                    mDestination = mSuperMan.transform.position.x < standpoint.x ? standpoint + Vector3.left * 2f : standpoint + Vector3.right * 2f;
                    mBeforeSwitchGangID = GameScene.Singleton.mGang.Id;
                    GameScene.Singleton.SwitchSuperMan(mActionAfterSwitchGangID);
                    GameData.Singleton.GangContainer.SelectGang(mBeforeSwitchGangID);
                    mNewSuperMan = GameScene.Singleton.mSuperMan;
                }
                else
                {
                    mTimeDt = 0f;
                    mSuperMan.BehaviorFSM.Switch2((int)SuperMan.States.Idle);
                }
            }
            else if (mActionName == Action_UI_Show)
            {
                Transform ui = Game.NGUIRoot.transform.Find(mUIName);
                if (ui != null)
                {
                    ui.gameObject.SetActive(true);
                }
                else
                {
                    KXDebug.LogError("不能显示UI： " + mUIName + ", 没有找到！");
                }
            }
        }
    }

    public void ClearAction()
    {
        mActionName = string.Empty;
    }

    public bool Action_U(TutorialEvent e)
    {
        // Once finished, it keeps returning true until Action_L resets the latch.
        if (mActionFinished)
        {
            return mActionFinished;
        }

        if (Game.Singleton.CurrentState != null && Game.Singleton.CurrentState.GetStateEnum() == GameState.States.Battle)
        {   // 只在战斗状态下执行动作
            if (mActionName == Action_SuperMan_MoveTo)
            {
                SuperMan man = GameScene.Singleton.mSuperMan;
                // The interpolation factor is elapsed over duration; for example, with a duration
                // of 2 s, after 1 s the hero is halfway.
                man.transform.position = Vector3.Lerp(mActionPosVar, mActionPosVar2, mActionTimeVar.y / mActionTimeVar.x);
                mActionTimeVar.y += Time.deltaTime;
                if (mActionTimeVar.y >= mActionTimeVar.x)
                {
                    mActionFinished = true;
                    return true;
                }
            }
            else if (mActionName == Action_SuperMan_Switch)
            {
                if (mActionAfterSwitchState == 0)
                {
                    mTimeDt += Time.deltaTime;
                    // && binds tighter than ||, so the switch finishes when both heroes are in
                    // place, or after 0.5 s regardless.
                    if (Vector3.Distance(mSuperMan.transform.position, mDestination) < 0.1f && mNewSuperMan.transform.position.z > GameScene.Singleton.SuperStayPoint.z
                        || mTimeDt > 0.5f)
                    {
                        mNewSuperMan.BehaviorFSM.Switch2((int)SuperMan.States.Run);
                        mActionFinished = true;
                        return true;
                    }
                    else 
                    {
                        if (mNewSuperMan.transform.position.z <= GameScene.Singleton.SuperStayPoint.z)
                        {
                            // The new hero moves forward at 8 units per second until it passes the
                            // stay point's z.
                            mNewSuperMan.transform.position += Vector3.forward * 8f * Time.deltaTime;
                        }

                        float d = Vector3.Distance(mSuperMan.transform.position, mDestination);
                        // The lerp factor scales with the remaining distance; for example, d of 2
                        // at 0.02 s per frame gives 0.08.
                        float speed = d / 0.5f;
                        mSuperMan.transform.position = Vector3.Lerp(mSuperMan.transform.position, mDestination, speed * Time.deltaTime);
                    }
                }
                else
                {
                    mTimeDt += Time.deltaTime;
                    mSuperMan.transform.position += Vector3.back * 8f * Time.deltaTime;
                    // The old hero moves back at 8 units per second and is hidden once it is 5
                    // units behind SceneZero.y, or after 3 s.
                    if (mSuperMan.transform.position.z < Game.SceneZero.y - 5f ||
                        mTimeDt > 3f)
                    {
                        mSuperMan.gameObject.SetActive(false);
                        mActionFinished = true;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void Action_L(TutorialEvent e)
    {
        // Only the finished latch is reset; the parsed parameters remain until the next Action_S.
        mActionFinished = false;
    }
}
