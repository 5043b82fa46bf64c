/*
 * Short reward popup: either overload shows the panel, locks the lobby's back action, fills the
 * icon and text from the reward and replays three tweens. UIHide then runs after one second to
 * hide the panel and call the stored delegate with null.
 */
using UnityEngine;

public class KXRewardShowPanel : KXPanel {

	public UISprite RewardIcon;
	public UILabel RewardInfo;

	public TweenAlpha BgTa;
	public TweenScale RewardTa;
	public TweenAlpha TitleTa;
	
	public void ShowContent(SignModel signModel , KXUI.UIdelegate ud){
		Show ();
		mLobby.BackId = Lobby.BACK_LOCKED;
		KXUIdelegate = ud;
		if (signModel != null) {
			// White name followed by yellow plus-quantity, e.g. name Coin with qty 50 gives
			// "[ffffff]Coin[ffff00]+50".
			RewardInfo.text = "[ffffff]"+signModel.name+"[ffff00]+"+signModel.qty;
			Game.Singleton.SetSpriteName(RewardIcon,ResourceNameUtil.BuildResourceName(signModel.itemId, ResourceDetail.ICON) );
		}
		
		ResetTweenAnimAndPlay (BgTa);
		ResetTweenAnimAndPlay (RewardTa);
		ResetTweenAnimAndPlay (TitleTa);
		
		// Hide and the delegate run one second after the latest call; a null model still shows
		// and closes the popup.
		CancelInvoke ("UIHide");
		Invoke ("UIHide", 1);
	}

	public void ShowContent(RewardModel rewardModel , KXUI.UIdelegate ud)
	{
		Show ();
		mLobby.BackId = Lobby.BACK_LOCKED;
		KXUIdelegate = ud;
		if (rewardModel != null) {
			RewardInfo.text = "[ffffff]"+rewardModel.Name+"[ffff00]+"+rewardModel.Qty;
			Game.Singleton.SetSpriteName(RewardIcon,ResourceNameUtil.BuildResourceName(rewardModel.ItemId, ResourceDetail.ICON));
		}

		ResetTweenAnimAndPlay (BgTa);
		ResetTweenAnimAndPlay (RewardTa);
		ResetTweenAnimAndPlay (TitleTa);
		
		CancelInvoke ("UIHide");
		Invoke ("UIHide", 1);
	}

	/// <summary>
	/// Invoke calls this by its name, so renaming it breaks the timer.
	/// </summary>
	public void UIHide(){
		Hide ();
		if (KXUIdelegate != null) {
			KXUIdelegate (null);
		}
	}
}
