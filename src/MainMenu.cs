/*
 * Lobby state. On entry it shows the check-in panel only when a sign list exists and the saved
 * isSign flag is 0, and it lights the mission notification from the mission container. Choosing
 * story or endless mode sets the flag that makes DoGameUpdate return false, and Uninitialize goes
 * to the Armor scene. The other buttons toggle panels or switch scenes directly.
 */
using UnityEngine;

public class MainMenu : GameState
{
   public GameObject mMainMenuUI;
   public GameObject mSign;
   public GameObject mTestUpgrade;
   public GameObject mTreasure;
   public GameObject mMissionNotification;
   private bool mInitialized;

   public override States GetStateEnum()
   {
      return States.Lobby;
   }

   public override void Initialize()
   {
      Sign();
      mMissionNotification.SetActive(GameData.Singleton.MissionContainer.CheckNotication());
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
      Game.Singleton.SwitchScene("Armor");
   }

   public override void PostUninitialize()
   {
   }

   private void Initialized()
   {
      mInitialized = true;
   }

   void Sign()
   {
      if (mSign != null)
      {
         if (GameData.Singleton.SignContainer.SignList != null)
         {
            // Defaults to 1 here, so if the login state never wrote the flag, the panel stays
            // hidden.
            int isSign = PlayerPrefs.GetInt("isSign", 1);
            if ( isSign == 0 )
            {
               mSign.SetActive(true);
            }
            else
            {
               mSign.SetActive(false);
            }
         }
         else
         {
            mSign.SetActive(false);
         }
      }
   }

   public void StroyMode()
   {
      Initialized();
   }

   public void EndlessMode()
   {
      Initialized();
   }

   public void go2MissionSystem()
   {
      Game.Singleton.SwitchScene("MissionSystem");
   }

   public void OpenUpgrade()
   {
      if (mTestUpgrade != null)
      {
         mTestUpgrade.SetActive(true);
      }
   }

   public void TreasureBox()
   {
      if (mTreasure != null)
      {
         mTreasure.SetActive(true);
      }
   }

   public void GiftPackage()
   {
   }

   public void TreasureBack()
   {
      if (mTreasure != null)
      {
         mTreasure.SetActive(false);
      }
   }

   public void Shop()
   {
      // Restores one stamina point through GameData.
      GameData.Singleton.ResumeStamina(1);
   }
}
