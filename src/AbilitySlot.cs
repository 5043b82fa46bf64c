/*
 * Drives a skill button: each update it fills the cooldown shade and countdown label from its
 * Ability, dims the button while the player's ship is under it on screen, and sets SuperMan's
 * double-click flag by whether the mouse is over it. Expects a "time" UILabel child that holds a
 * "cd" UISprite.
 */
using UnityEngine;

public class AbilitySlot
{
	UISprite mSprite;
	UISprite mShade;
	Ability mAbility;
	UILabel mcdTime;
	bool mSpellCast;
	Rect mRect;
	
	public AbilitySlot(UISprite sprite)
	{
		mSprite = sprite;
		var t = mSprite.transform.Find("time");
		if (t != null) {
			mcdTime = t.GetComponent<UILabel>();
			if (mcdTime != null) {
				mShade = t.Find("cd").GetComponent<UISprite>();
			} else {
				KXDebug.LogError("找不到cdShade");
			}
		} else {
			KXDebug.LogError("找不到cdShade");
		}
	}
	
	public UISprite Sprite { get { return mSprite; } }
	
	public virtual void OnGameUpdate(Ability ability, float dt)
	{
		SuperMan smObj = GameScene.Singleton.mSuperMan;
		
		// The fillAmount check keeps updating past the end of the cooldown until the shade
		// empties. E.g. cooldown 10, 3.6 s after the cast: fill is 0.64 and the label shows
		// (int)6.40+1 = 7.
		if (mAbility.IsCD() || mShade.fillAmount > 0) {
			mShade.fillAmount = 1 - mAbility.CastTime / mAbility.CDTime;
			var v = float.Parse(string.Format ("{0:F2}", (mAbility.CDTime - mAbility.CastTime)));
			mcdTime.text = ((int)v+1) + string.Empty;
		} else {
			if (mcdTime.enabled) mcdTime.enabled = false;
		}
		
		Vector3 v3 = Game.NGUICamera.WorldToScreenPoint(mSprite.transform.position);
		// Screen-space rect centred on the sprite's NGUI-camera position and sized by the sprite's
		// width and height.
		mRect.Set(v3.x - mSprite.width*0.5f, v3.y - mSprite.height*0.5f, mSprite.width, mSprite.height);
		
		if (smObj == null) 
			return;
		
		if (mRect.Contains(UnityEngine.Camera.main.WorldToScreenPoint(smObj.transform.position))) {
			mSprite.color = new Color(mSprite.color.r, mSprite.color.g, mSprite.color.b, 0.2f);
		} else {
			mSprite.color = new Color(mSprite.color.r, mSprite.color.g, mSprite.color.b, 1.0f);
		}
		if (mRect.Contains(Input.mousePosition)) {
			smObj.isDoubleClick = false;
		} else {
			smObj.isDoubleClick = true;
		}
	}

	public void SetAbility(Ability ability)
	{
		mAbility = ability;
	}
	public bool spellCast {
		get {return mSpellCast;}
		// The countdown label's visibility follows the cast flag; OnGameUpdate also hides the
		// label once the cooldown is over.
		set {mSpellCast=value; mcdTime.enabled=value;}
	}
}
