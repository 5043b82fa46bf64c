/*
 * Parses tutorial trigger conditions of the form name, operator, number, joined by '|', and tests
 * them against the current battle. The values tested are the round's hit count, the round's death
 * count, and the battle character's HP as a percentage. Each parsed segment becomes a CondParam,
 * and Satisfy returns true as soon as any one holds, so segments are alternatives. The name
 * templates live in a static list shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialConditions {

    public const string RoundHitCount = "RountHitCount";
    public const string SuperManHPRatio = "SuperManHPRatio";
    public const string SuperManDeadTimes = "SuperManDeadTimes";

    static Dictionary<string, int> gk;

    /// <summary>
    /// One parsed condition: the matched name, the operator, and an int or float threshold chosen
    /// by mUsingFloatParam.
    /// </summary>
    public class CondParam {
        public int mIntParam = 0;
        public float mFloatParam = 0f;
        public bool mUsingFloatParam = false;
        public string mString = "";
        public eOp mOp = eOp.Equal;
    }
    List<CondParam> mCondtionParams = new List<CondParam>();

    public TutorialConditions() {
        StaticInitialize();
    }

    public TutorialConditions(string str) {
        StaticInitialize();
        Parse(str);
    }

    static List<string> msConstStringTemplates = new List<string>();
    void StaticInitialize() {
        // Filled only while the list is empty, so later instances reuse it.
        if(msConstStringTemplates.Count == 0) {
            msConstStringTemplates.Add(RoundHitCount);
            msConstStringTemplates.Add(SuperManHPRatio);
            msConstStringTemplates.Add(SuperManDeadTimes);
        }
    }

    public void Reset() {
        mCondtionParams.Clear();
    }

    /// <summary>
    /// Templates are tried in list order and the first one contained in the segment is used; the
    /// break at the end keeps each segment to at most one condition. Example: "RountHitCount&gt;3"
    /// has no "&gt;=", "&lt;=" or "&lt;", so the operator is Greater; its first digit is at index
    /// 14, so the threshold is 3.
    /// </summary>
    private void ParseSingle(string s) {

        for(int i=0; i<msConstStringTemplates.Count; ++i) {
            if(s.Contains(msConstStringTemplates[i])) {
                s.Remove(0, msConstStringTemplates[i].Length);
                CondParam cond = new CondParam();
                // Two-character operators are checked before their one-character forms, so ">=" is
                // not read as ">".
                if(s.Contains(">=")) {
                    cond.mOp = eOp.GreaterEqual;
                } else if(s.Contains("<=")) {
                    cond.mOp = eOp.LessEqual;
                } else if(s.Contains("<")) {
                    cond.mOp = eOp.Less;
                } else if(s.Contains(">")) {
                    cond.mOp = eOp.Greater;
                } else if(s.Contains("=")) {
                    cond.mOp = eOp.Equal;
                } else {
                    cond = null;
                    UnityEngine.Debug.LogError("条件" + s + "不包含任何比较符号");
                    // A segment with no operator moves on to the next template rather than ending
                    // the search.
                    continue;
                }


                int digitpos = 0;
                for(int j=0; j<s.Length; ++j) {
                    if(s[j] >= '0' && s[j] <= '9') {
                        digitpos = j;
                        break;
                    }
                }

                // digitpos stays 0 when no digit is found, and such a segment is dropped.
                if(digitpos == 0) {
                    continue;
                }

                cond.mUsingFloatParam = s.Contains("[float]");

                if(cond.mUsingFloatParam) {
                    // Everything from the first digit to the end of the segment is converted, so
                    // that tail must be a plain number or Convert throws.
                    cond.mFloatParam = System.Convert.ToSingle(s.Substring(digitpos));
                } else {
                    cond.mIntParam = System.Convert.ToInt32(s.Substring(digitpos));
                }

                cond.mString = msConstStringTemplates[i];
                mCondtionParams.Add(cond);
                break;
            }
        }
    }

    /// <summary>
    /// 语法：RountHitCount>3|SuperManHPRatio<30
    /// </summary>
    public void Parse(string s) {
        mCondtionParams.Clear();

        string[] conds = s.Split(new char[]{'|' });
        for(int i=0; i<conds.Length; ++i) {
            ParseSingle(conds[i]);
        }

    }

    public enum eOp {
        Equal,
        Less,
        LessEqual,
        Greater,
        GreaterEqual
    }

    /// <summary>
    /// The live value is on the left, so Less means the value is below the parsed threshold.
    /// </summary>
    bool _ParamOp(CondParam cond, int n) {
        switch(cond.mOp) {
        case eOp.Equal:
            return cond.mIntParam == n;
        case eOp.Less:
            return n < cond.mIntParam;
        case eOp.LessEqual:
            return n <= cond.mIntParam;
        case eOp.Greater:
            return n > cond.mIntParam;
        case eOp.GreaterEqual:
            return n >= cond.mIntParam;
        }
        return false;
    }

    bool _ParamOp(CondParam cond, float f) {
        switch(cond.mOp) {
        case eOp.Equal:
            return cond.mFloatParam == f;
        case eOp.Less:
            return f < cond.mFloatParam;
        case eOp.LessEqual:
            return f <= cond.mFloatParam;
        case eOp.Greater:
            return f > cond.mFloatParam;
        case eOp.GreaterEqual:
            return f >= cond.mFloatParam;
        }
        return false;
    }

    bool ParamOpInt(CondParam cond, int n) {
        if(cond.mUsingFloatParam) {
            return _ParamOp(cond, (float)n);
        }
        return _ParamOp(cond, n);
    }

    /// <summary>
    /// A float reading against an int threshold is truncated, e.g. an HP ratio of 25.9 compares as
    /// 25.
    /// </summary>
    bool ParamOpFloat(CondParam cond, float f) {
        if(cond.mUsingFloatParam) {
            return _ParamOp(cond, f);
        }
        return _ParamOp(cond, (int)f);
    }

    bool SwitchConds(CondParam cond) {
        
        switch(cond.mString) {
        case TutorialConditions.RoundHitCount:
            return ParamOpInt(cond, GameScene.Singleton.mBattleResultModel.RoundHitCount);
        case TutorialConditions.SuperManHPRatio:
            // HP as a percentage of MaxHP, e.g. 30 of 120 gives 25.
            float ratio = GameScene.Singleton.mSuperMan.HP * 100f / GameScene.Singleton.mSuperMan.MaxHP;
            return ParamOpFloat(cond, ratio);
        case TutorialConditions.SuperManDeadTimes:
            return ParamOpInt(cond, GameScene.Singleton.mBattleResultModel.RoundDeath);
        default:
            return false;
        }
    }

    public bool Valid {
        get {
            return mCondtionParams.Count > 0;
        }
    }

    /// <summary>
    /// With no parsed conditions this returns false.
    /// </summary>
    public bool Satisfy() {
        if(Valid) {
            for(int i=0; i<mCondtionParams.Count; ++i) {
                if(SwitchConds(mCondtionParams[i]) == true)
                    return true;
            }
        }
        return false;
    }
}
