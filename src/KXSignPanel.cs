/*
 * Seven-day sign-in screen. UIStart places one item at each fixed position with the matching
 * SignModel, marking days before today taken, today active and later days locked. Taken opens the
 * reward popup, whose closing delegate marks today's item, checks the VIP reward and grants the
 * goods. 1.5 seconds later the panel switches to the main UI and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class KXSignPanel : KXPanel {
	
	public GameObject ItemTotal;
	public GameObject TakenRewardGo;
	
	Vector3[] itemPositions = new Vector3 []{new Vector3(-235,119),new Vector3(-79,119),new Vector3(79,119),new Vector3(234,119),
		new Vector3(-157,-102),new Vector3(0,-102),new Vector3(156,-102)};
	
	private KXSignItem TodaySign;
	
	public override string GetBackgroundSpriteName ()
	{
		return "Background2";
	}
	
	protected override void UIStart ()
	{
		int totalCount = PlayerInfo.Singleton.ContinuousSign;
		
		// signList needs at least as many entries as there are positions, seven.
		int count = itemPositions.Length;
		
		ArrayList signList = GameData.Singleton.SignContainer.SignList;
		for (int i=0; i<count; i++) {
			GameObject item = KXUI.BuildAndAddChild(ItemTotal, KXItemUIStruct.PREFAB_UI_ITEM_SIGN);

			item.transform.localPosition = itemPositions[i];
			KXSignItem ui = item.GetComponent<KXSignItem>();
			ui.KXUIdelegate = new KXUI.UIdelegate(ItemTakenCallback);
			if(item == null){
				ui = item.AddComponent<KXSignItem>();
			}
			ui.setGift((SignModel)signList[i] );
			// The day index wraps every seven: ContinuousSign 9 gives (9 - 1) % 7 = 1, so item 0
			// is taken, item 1 active and items 2 to 6 locked. With 0 it is -1, so every item is
			// locked and TodaySign stays null.
			int todayIndex = (totalCount - 1) % 7;
			if(i == todayIndex){

				ui.UpdateStatus(KXSignItem.ACTIVE);
				TodaySign = ui;
			}else if(i < todayIndex){
				ui.UpdateStatus(KXSignItem.TAKEN);
			}else if(i > todayIndex){

				ui.UpdateStatus(KXSignItem.LOCKED);
			}
		}
	}
	
	protected override void PanelShow ()
	{
		mLobby.HideCombatPower ();
		mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.Null);
		mLobby.BackId = Lobby.BACK_LOCKED;

		
		ShowUI (Lobby.TITLE, new Title (false, Title.LOGIN, false));
	}
	
	public void Taken(){
		if(TakenRewardGo!=null){
			TakenRewardGo.SetActive(false);
		}

		((KXRewardShowPanel)(mLobby.RewardShowPanel)).ShowContent (TodaySign.SignModel, new KXUI.UIdelegate (TakenReward));
		// The 1.5 second delay outlasts the popup's one-second close, so the reward is handled
		// before the panel goes away.
		Invoke ("TakenDestory", 1.5f);
	}

	private void TakenReward(object o){
		if (TodaySign != null) {
			TodaySign.Taken ();
		}
		if (PlayerInfo.Singleton.GetVipReward ()) {
			ShowToast ("你已经获得今天的月卡福利：钻石[ffff00]x" + 80 
			           + "\n[ffffff]还可以领取：[ffff00]" + PlayerInfo.Singleton.VipDueDate + "[ffffff]天");
		}
		GameData.Singleton.MaterialPackage.CheckGoods(TodaySign.SignModel,"签到奖励");
	}

	private void ItemTakenCallback(object o){
		string s = (string)o;
		mLobby.ShowToast (s);
	}
	
	private void TakenDestory(){
		SwitchUI (Lobby.MAIN);
		Destroy (gameObject);
	}
}
