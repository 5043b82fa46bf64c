/*
 * Runs the login state: once the title Spine animation ends, it fetches the server time, works out
 * the daily check-in, resets or filters daily missions and credits stamina regained while the
 * player was away. The saved LastLoginTime and lastLogoutTime strings, read once in Initialize,
 * are compared with the server time in GetServerTimeForSign. When offline or on a request error,
 * NetError uses the device clock for stamina only. The isSign pref written here is read by the
 * lobby to decide whether to show the check-in panel. Initialized sets the flag that DoGameUpdate
 * reports, and Uninitialize switches to the Lobby scene.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Logo : GameState 
{
    public const string getServerTimeUrl = "http://game.example/HappyRunCoolServer/plane.do?action=A21019";
   public UILabel VersionNameLabel;
   public GameObject mTitleLogoGameObject; // 进度前的封面
   public GameObject mWhiteBg; // 白色背景
   public SkeletonAnimation mTitleLogoSpineAnimation; // 流浪核动画
   /// <summary>
   /// Set once the check-in work is done, online or offline; DoGameUpdate returns true only while
   /// this is false.
   /// </summary>
   private bool mInitialized;
   /// <summary>
   /// These hold the previous session's timestamps, captured before GetServerTimeForSign overwrites
   /// the prefs, so the day and stamina maths compare against the last session.
   /// </summary>
   private string last_login_time;
   private string last_logout_time;

   public Logo()
       : base()
   {
   }

   public override States GetStateEnum()
   {
       return States.Login;
   }

   public override void Initialize()
   {
      last_login_time = PlayerPrefs.GetString("LastLoginTime");
      last_logout_time = PlayerPrefs.GetString("lastLogoutTime");
       /// 开启保存登出时间协程
      Game.Singleton.StartSaveLogoutTime();

       //方便查看当前版本和灰度版本号
      VersionNameLabel.text = "版本号：" + Game.Singleton.GetVersionName();

      Game.Singleton.PlayMainBGM();

       // play by default animation
      mTitleLogoSpineAnimation.gameObject.SetActive(true);
       // after play end  play begin animation
      if (mTitleLogoSpineAnimation != null)
      {
          mTitleLogoSpineAnimation.state.End += (Spine.AnimationState state,int trackIndex) => {
              GetServerTime();
          };
      }
   }
    
    private void GetServerTime()
    {
        // Online, the coroutine finishes the state. Offline, the check-in is marked done (isSign =
        // 1), so the lobby hides its panel and daily missions are not reset, and stamina is
        // counted from the device clock.
        if (Application.internetReachability != NetworkReachability.NotReachable)
       {
          GameData.Singleton.IsNetWork = true;
          StartCoroutine(GetServerTimeForSign(getServerTimeUrl));
       }
       else
       {
          GameData.Singleton.IsNetWork = false;
          PlayerPrefs.SetInt("isSign", 1);
          NetError();
          Initialized();
       }
    }

   public override void PostInitialize()
   {
   }

   public override bool DoGameUpdate()
   {
      return !mInitialized;
   }

   public override void Uninitialize()
   {
      // 获取第三方SDK 渠道
      Game.Singleton.GetChannelId();
      GameData.Singleton.MissionContainer.HandlerEventMissionTime();
      Game.Singleton.SwitchScene("Lobby");
   }

   public override void PostUninitialize()
   {
   }


    /// <summary>
    /// 显示流浪核LOGO参数
    /// </summary>
   public void  ShowTitleLogo()
   {
       
       //背景音
        Game.Singleton.PlayMainBGM();

        if (mTitleLogoGameObject != null)
        {
           mTitleLogoGameObject.SetActive(true);

           if (mWhiteBg != null)
           {
              mWhiteBg.SetActive(false);
           }
             
            if (mTitleLogoSpineAnimation != null)
            {
                mTitleLogoSpineAnimation.state.End += (Spine.AnimationState state,int trackIndex) => {

                    GetServerTime();
                };
            }
        }
   }
   private void Initialized()
   {
      mInitialized = true;
   }

   /// <summary>
   /// Fetches the server time and applies the check-in rules. It saves isSign as 0 when a check-in
   /// is owed and 1 otherwise, then calls Initialized.
   /// </summary>
   IEnumerator GetServerTimeForSign(string url)
   {
      WWW www = new WWW(url);
      yield return www;
      bool isNeedSign = false;
      if (StringUtil.IsNull(www.error) && www.isDone)
      {
         KXDebug.Log("剩余VIP时间 : " + PlayerInfo.Singleton.VipDueDate);

         JsonData timeData = JsonMapper.ToObject(www.text);
         // A non-zero iRet or an empty list skips all sign and mission work, leaving isNeedSign
         // false, so isSign is saved as 1.
         if ((int)timeData["iRet"] == 0)
         {
            JsonData timeList = timeData["list"];
            if (timeList.IsArray && timeList.Count > 0)
            {
               GameData.Singleton.STime = new ServerTime((long)timeList[0]["serverTime"]);
               int total_sign = 0;
               int continuous_sign = 0;
               KXDebug.Log("上次签到时间 : " + DateUtil.GetTime(last_login_time));

               int isSign = PlayerPrefs.GetInt("isSign", 0);
               if (!StringUtil.IsNull(last_login_time))
               {
                  total_sign = PlayerInfo.Singleton.TotalSign;
                  continuous_sign = PlayerInfo.Singleton.ContinuousSign;

                  DateTime lastLogin = DateUtil.GetTime(last_login_time.Trim());
                  DateTime now = GameData.Singleton.STime.DateTime;

                  // The calendar-day difference picks the case. One day extends the streak
                  // (ContinuousSign 4 becomes 5, TotalSign + 1); two or more days restart it at 1.
                  // Zero days keeps both counts and owes a check-in only if isSign was 0. A
                  // negative difference matches no branch, so the counts stay as stored and no
                  // stamina is counted.
                  int dayDiff = DateUtil.DateDiffOfDay(lastLogin, now);
                  KXDebug.Log("相差" + dayDiff + "天");
                  if (dayDiff > 0)
                  {
                     isNeedSign = true;
                     total_sign++;
                     if (dayDiff == 1)
                     {
                        continuous_sign++;
                        KXDebug.Log("连续签到" + continuous_sign + "天");
                     }
                     else if (dayDiff > 1)
                     {
                        continuous_sign = 1;
                        KXDebug.Log("不是连续签到");
                     }
                     CountStamina(lastLogin, now);
                  }
                  else if (dayDiff == 0)
                  {
                     if (isSign == 0)
                     {
                        isNeedSign = true;
                        KXDebug.Log("登陆过但是没有签到");
                     }
                     else
                     {
                        isNeedSign = false;
                        KXDebug.Log("已经签到了");
                     }
                     CountStamina(lastLogin, now);
                  }
               }
               else
               {
                  // With no stored login time, this is a first launch: both counters start at 1
                  // and stamina is not recalculated.
                  total_sign = 1;
                  continuous_sign = 1;
                  KXDebug.Log("第一次登陆");
                  isNeedSign = true;
               }
               // A new day resets daily missions, the daily player counters and the boss challenge
               // count (to 3); otherwise missions are only filtered.
               if (isNeedSign)
               {
                  KXDebug.Log("重置每日任务");
                  GameData.Singleton.MissionContainer.ResetDailyMission();
                  PlayerInfo.Singleton.ResetDaily();
                  GameData.Singleton.BossChallengeCount = 3;
               }
               else
               {
                  GameData.Singleton.MissionContainer.FilterDailyMission();
               }
               // Both timestamps become this server time, so the next session measures offline
               // stamina from this login.
               PlayerPrefs.SetString("LastLoginTime", GameData.Singleton.STime.time.ToString());
               PlayerPrefs.SetString("lastLogoutTime", GameData.Singleton.STime.time.ToString());

               PlayerInfo.Singleton.TotalSign = total_sign;
               // A streak of 0, which can come from stored zero counters on a same-day login, is
               // raised to 1 before saving.
               if (continuous_sign == 0)
               {
                  continuous_sign = 1;
               }
               PlayerInfo.Singleton.ContinuousSign = continuous_sign;
            }
         }
      }
      else
      {
         // On a request error the server time is cleared, the check-in is treated as done, and
         // stamina comes from the device clock.
         GameData.Singleton.STime = null;
         isNeedSign = false;
         NetError();
      }
      PlayerPrefs.SetInt("isSign", isNeedSign ? 0 : 1);
      Initialized();
   }

   /// <summary>
   /// Turns off boss mode and, if a previous login time exists, credits offline stamina against
   /// local DateTime.Now instead of server time.
   /// </summary>
   private void NetError()
   {
      GameData.Singleton.BossModeEnabled = false;
      if (!StringUtil.IsNull(last_login_time))
      {
         DateTime now = DateTime.Now;
         DateTime lastLogin = DateUtil.GetTime(last_login_time.Trim());
         CountStamina(lastLogin, now);
      }
   }

   /// <summary>
   /// 计算体力
   /// </summary>
   private void CountStamina(DateTime lastLogin, DateTime now)
   {
      // Credits whole resume intervals since lastLogin: for example, 23 minutes at a 5-minute
      // interval gives 4 points. Leftover seconds from this gap and from the last session's
      // login-to-logout span are added and may give one more point. That whole sum shortens the
      // countdown to full stamina. Whenever adding would fill stamina, ResetStamina
      // is called instead.
      KXDebug.Log("当前体力" + PlayerInfo.Singleton.CurStamina);
      if (!PlayerInfo.Singleton.StaminaIsFull())
      {
         //计算两次时间相差的秒数
         int seconds = DateUtil.DateDiffOfSecond(now, lastLogin);
         //计算两次时间相差的分钟数
         int minutes = DateUtil.DateDiffOfMinute(now, lastLogin);
         int resumeStamina = minutes / PlayerInfo.StaminaResumeMinutes;
         KXDebug.Log("登陆相差秒数 : " + seconds);
         KXDebug.Log("登陆相差分钟数 : " + minutes);
         KXDebug.Log("恢复的体力 : " + resumeStamina);
         if (!PlayerInfo.Singleton.StaminaIsFull(resumeStamina))
         {
            PlayerInfo.Singleton.CurStamina += resumeStamina;
            int curStamina = PlayerInfo.Singleton.CurStamina;
            int lastLogoutRemainingSeconds = 0;
            if (!StringUtil.IsNull(last_logout_time))
            {
               DateTime lastLogout = DateUtil.GetTime(last_logout_time);
               //获取上次登录至上次登出期间剩余秒数
               lastLogoutRemainingSeconds = DateUtil.DateDiffOfSecond(lastLogout, lastLogin) % PlayerInfo.StaminaResumeSeconds;
            }
            //还需要恢复的体力秒数
            int needResumeStaminaSeconds = (PlayerInfo.DefaultStamina - curStamina) * PlayerInfo.StaminaResumeSeconds;
            //恢复体力余的秒数
            int remainingSeconds = seconds % PlayerInfo.StaminaResumeSeconds;

            KXDebug.Log("还需要恢复的体力秒数 : " + needResumeStaminaSeconds);
            KXDebug.Log("恢复体力余的秒数 : " + remainingSeconds);
            KXDebug.Log("上次登录期间恢复体力余的秒数 : " + lastLogoutRemainingSeconds);

            // Clamped so that a negative span, such as a logout time earlier than the login time,
            // cannot subtract progress.
            if (needResumeStaminaSeconds < 0)
               needResumeStaminaSeconds = 0;
            if (remainingSeconds < 0)
               remainingSeconds = 0;
            if (lastLogoutRemainingSeconds < 0)
               lastLogoutRemainingSeconds = 0;

            // Example with a 300-second interval: 200 leftover seconds now plus 150 from last
            // session makes 350. That gives one more point and 50 seconds already earned, so
            // countDown is needResumeStaminaSeconds minus 350 (300 for the point, 50 earned).
            int resumeSeconds = remainingSeconds + lastLogoutRemainingSeconds;
            int restoreStamina = resumeSeconds / PlayerInfo.StaminaResumeSeconds;
            int restoreStaminaRemainingSeconds = resumeSeconds % PlayerInfo.StaminaResumeSeconds;
            KXDebug.Log("恢复余秒数+登录余秒数恢复体力 :" + restoreStamina);
            if (!PlayerInfo.Singleton.StaminaIsFull(restoreStamina))
            {
               PlayerInfo.Singleton.CurStamina += restoreStamina;
               int countDown = needResumeStaminaSeconds - restoreStamina * PlayerInfo.StaminaResumeSeconds - restoreStaminaRemainingSeconds;
               // A countdown at or below zero means the earned time already covers the rest, so
               // stamina is set full.
               if (countDown <= 0)
               {
                  KXDebug.Log("满体力1");
                  PlayerInfo.Singleton.ResetStamina();
               }
               else
               {
                  Game.Singleton.StartCountDownStamina(countDown);
               }
            }
            else
            {
               KXDebug.Log("满体力2");
               PlayerInfo.Singleton.ResetStamina();
            }
         }
         else
         {
            KXDebug.Log("满体力3");
            PlayerInfo.Singleton.ResetStamina();
         }
      }
      else
      {
         KXDebug.Log("当前体力大于等于默认体力，所以恢复CD不做计算");
      }
      KXDebug.Log("当前体力 : " + PlayerInfo.Singleton.CurStamina);
   }
}
