/*
 * Base for lobby panels: a panel is shown or hidden by moving its local x between ShowV3X and
 * HideV3X, after which the PanelShow or PanelHide hook runs. Requests to show, hide or switch
 * other UIs are wrapped in UIParams and passed to the Lobby given through RegisterToLobby; before
 * registration they do nothing.
 */
using UnityEngine;

public class KXPanel : KXUI {

	protected const int DEPTH_BOTTOM = 1;
	protected const int DEPTH_MID = 5;
	protected const int DEPTH_TOP = 10;

	protected UIPanel UIPanel;
	protected Lobby mLobby;
	protected int UiId;
	protected object PanelParams;

	protected override void UIAwake ()
	{
		UIPanel = GetComponent<UIPanel>();
		// Every panel starts parked at the hidden x, keeping its current y.
		InitHidePosition ();
	}

	public void RegisterToLobby(Lobby lobby,int uiId){
		UiId = uiId;
		mLobby = lobby;
	}

	public virtual void SetParams(object o){
		PanelParams = o;
	}

	public void SetDepth(int depth){
		if (UIPanel != null) {
			UIPanel.depth = depth;
		}
	}

	private void InitHidePosition(){
		thisTransform.localPosition = new Vector3 (HideV3X, thisTransform.localPosition.y);
	}

	public virtual string GetBackgroundSpriteName(){
		return null;
	}

	protected override void Show(){
		// The position is rewritten only when it differs, but the hook runs on every call.
		if(thisTransform.localPosition.x!=ShowV3X)
			thisTransform.localPosition = new Vector3 (ShowV3X, thisTransform.localPosition.y);

		PanelShow ();
	}

	protected override void Hide(){
		if(thisTransform.localPosition.x!=HideV3X)
			thisTransform.localPosition = new Vector3 (HideV3X, thisTransform.localPosition.y);

		PanelHide ();
	}

	protected virtual void SwitchUI(int id, object o = null){
		if (mLobby != null) {
			mLobby.UIInvoke(new UIParams(id, UICallbackStatus.SWITCH, o));
		}
	}

	protected virtual void ShowUI(int id, object o = null){
		if (mLobby != null) {
			mLobby.UIInvoke(new UIParams(id, UICallbackStatus.SHOW, o));
		}
	}

	protected virtual void HideUI(int id, object o = null){
		if (mLobby != null) {
			mLobby.UIInvoke(new UIParams(id, UICallbackStatus.HIDE, o));
		}
	}

	protected virtual void PanelShow(){
	}

	protected virtual void PanelHide(){
	}

	/// <summary>
	/// Unlike SwitchUI, ShowUI and HideUI, this has no lobby check, so it needs RegisterToLobby to
	/// have run.
	/// </summary>
	public void ShowToast(string text){
		mLobby.ShowToast (text);
	}
}
