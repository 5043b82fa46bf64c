/*
 * Top bar showing stamina, coin and diamond counts from PlayerInfo, plus a stamina timer label.
 * UIStart finds each count label under its object, hooks two callbacks into Game.Singleton
 * (replacing any earlier ones) and writes the current values. The Add methods open the matching
 * purchase dialog through the lobby.
 */
using UnityEngine;

public class KXPlayerPropertyPanel : KXPanel {
	
	public GameObject Stamina;
	public GameObject Coin;
	public GameObject Diamond;
	private UILabel StaminaNumLabel;
	private UILabel CoinNumUILabel;
	private UILabel DiamondNumUILabel;
	public UILabel TimeUILabel;


	protected override void UIStart ()
	{
		// The timer label stays hidden until the first non-empty timer text arrives.
		TimeUILabel.gameObject.SetActive (false);
		if (Stamina != null) {
			StaminaNumLabel = Stamina.transform.FindChild("Num").GetComponent<UILabel>();
		}
		if (Coin != null) {
			CoinNumUILabel = Coin.transform.FindChild("Num").GetComponent<UILabel>();
		}
		if (Diamond != null) {
			DiamondNumUILabel = Diamond.transform.FindChild("Num").GetComponent<UILabel>();
		}
		Game.Singleton.StaminaTimeCallback = StaminaCallback1;
		Game.Singleton.StaminaChangedCallback = StaminaCallback2;
		SetStamina (PlayerInfo.Singleton.CurStamina);
		SetCoin (PlayerInfo.Singleton.TotalCoin);
		SetDiamond (PlayerInfo.Singleton.TotalDiamond);
	}

	private void StaminaCallback1(string text){
		if (TimeUILabel != null) {
			// Non-empty text is shown in parentheses, e.g. "05:00" becomes "(05:00)"; empty text
			// hides the label.
			if(!StringUtil.IsNull(text)){
				if(!TimeUILabel.gameObject.activeSelf){
					TimeUILabel.gameObject.SetActive(true);
				}
				TimeUILabel.text = "(" + text + ")";
			}else{
				TimeUILabel.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The text argument is ignored; the count is reread from PlayerInfo.
	/// </summary>
	private void StaminaCallback2(string text){
		SetStamina (PlayerInfo.Singleton.CurStamina);
	}

	private void RefreshStamina(){
		SetStamina (PlayerInfo.Singleton.CurStamina);
	}
	
	/// <summary>
	/// These setters do nothing when the label was not found in UIStart.
	/// </summary>
	public void SetStamina(int num){
		if (StaminaNumLabel != null) {
			StaminaNumLabel.text = num.ToString ();
		}
	}

	public void SetCoin(int num){
		if (CoinNumUILabel != null) {
			CoinNumUILabel.text = num.ToString ();
		}
	}

	public void SetDiamond(int num){
		if (DiamondNumUILabel != null) {
			DiamondNumUILabel.text = num.ToString ();
		}
	}
	
	public void Refresh(){
		SetStamina (PlayerInfo.Singleton.CurStamina);
		SetCoin (PlayerInfo.Singleton.TotalCoin);
		SetDiamond (PlayerInfo.Singleton.TotalDiamond);
	}

	public void AddStamina(){
		if (mLobby != null) {
			mLobby.ShowMainPurchaseStaminaDialog();
		}
	}
	
	public void AddCoin(){
		if (mLobby != null) {
			mLobby.ShowMainPurchaseCoinDialog();
		}
	}

	public void AddDiamond(){
		if (mLobby != null) {
			mLobby.ShowMainPurchaseDiamondDialog();
		}
	}	
}
