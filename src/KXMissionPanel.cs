/*
 * Drives the mission screen's four tabs, each backed by a KXMissionContent that gets this panel as
 * its owner in UIStart. UIStart also caches each tab's red-dot badge, plus the selection sprite
 * and toggle of the daily and event tabs. It locks the event tab when the mission container's
 * event-time check fails. Showing the panel or calling UpdateList first refreshes the badges from
 * the mission container's flags, then has all four contents reload their data.
 */
using UnityEngine;

public class KXMissionPanel : KXPanel {

	public KXMissionContent MainMC;
	public KXMissionContent DailyMC;
	public KXMissionContent AchieveMC;
	public KXMissionContent EventMC;

	public GameObject MainGO;
	public GameObject DailyGO;
	public GameObject AchieveGO;
	public GameObject EventGO;

	private UISprite MainNotification;
	private UISprite DailyNotification;
	private UISprite AchieveNotification;
	private UISprite EventNotification;

	private UISprite DailyUISprite;
	private UISprite EventUISprite;

	private UIToggle DailyToggle;
	private UIToggle EventToggle;

	protected override void UIStart ()
	{
		if (MainGO != null) {
			MainNotification = MainGO.transform.FindChild("Notification").GetComponent<UISprite>();
		}
		if (DailyGO != null) {
			DailyNotification = DailyGO.transform.FindChild("Notification").GetComponent<UISprite>();
			DailyUISprite = DailyGO.transform.FindChild("Select").GetComponent<UISprite>();
			DailyToggle = DailyGO.GetComponent<UIToggle>();
		}
		if (AchieveGO != null) {
			AchieveNotification = AchieveGO.transform.FindChild("Notification").GetComponent<UISprite>();
		}
		if (EventGO != null) {
			EventNotification = EventGO.transform.FindChild("Notification").GetComponent<UISprite>();
			EventUISprite = EventGO.transform.FindChild("Select").GetComponent<UISprite>();
			EventToggle = EventGO.GetComponent<UIToggle>();
		}
		
		MainMC.SetMissionPanel (this);
		DailyMC.SetMissionPanel (this);
		AchieveMC.SetMissionPanel (this);
		EventMC.SetMissionPanel (this);

		// When the check fails, the event tab gets its locked sprite and its toggle is disabled,
		// so it can't be selected. This relies on EventGO being assigned, since the sprite and
		// toggle are only looked up from it.
		if (!GameData.Singleton.MissionContainer.CheckEventMissionTime ()) {
			Game.Singleton.SetSpriteName(EventUISprite, "tag_Task-Event_locked" );
			EventToggle.enabled = false;
		}
	}

	protected override void PanelShow ()
	{
		mLobby.HideCombatPower ();
		mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.Null);
		mLobby.BackId = Lobby.MAIN;
		ShowUI(Lobby.TITLE, new Title(true, "title_TaskList", false));
		ShowUI(Lobby.PLAYER_PROPERTY);
		UpdateNotification ();
		MainMC.UpdateData ();
		DailyMC.UpdateData ();
		AchieveMC.UpdateData ();
		EventMC.UpdateData ();
	}

	public void UpdateList(){
		UpdateNotification ();
		MainMC.UpdateData ();
		DailyMC.UpdateData ();
		AchieveMC.UpdateData ();
		EventMC.UpdateData ();
	}

	/// <summary>
	/// Every badge is dereferenced here, so this needs UIStart to have found all four tab objects.
	/// </summary>
	public void UpdateNotification(){
		// 更新红点
		MainNotification.gameObject.SetActive(GameData.Singleton.MissionContainer.MainNotification );
		DailyNotification.gameObject.SetActive(GameData.Singleton.MissionContainer.DailyNotification  );
		AchieveNotification.gameObject.SetActive(GameData.Singleton.MissionContainer.AchieveNotification  );
		EventNotification.gameObject.SetActive(GameData.Singleton.MissionContainer.EventNotification);
		// Without STime, the daily and event badges are hidden whatever the container flags say.
		if (GameData.Singleton.STime == null) {
			SetGOActive(DailyNotification.gameObject,false);
			SetGOActive(EventNotification.gameObject,false);
		}
		if (mLobby != null) {
			mLobby.RefreshPlayerProperty ();
		}
	}

	public void SwitchPanel(int id){
		SwitchUI(id);
	}
}
