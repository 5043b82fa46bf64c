/*
 * Shows one pet at a time from the gang's pet list for buying, upgrading and picking as the
 * fighting pet. UIAwake builds one scroll item per available pet, starting from the current pet
 * and wrapping around the list. It records in ItemIndexList which PetList position each item
 * stands for, and the scroll view's index callback uses that map to update CurrentIndex. Every
 * action reads the pet at CurrentIndex, and SetPetParams redraws all labels, bars and buttons from
 * it. Buying and upgrading first charge through the lobby's Purchase and change the pet only when
 * it returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KXPetUpgradePanel : KXPanel {
	/// <summary>
	/// Divisor for the background attack bar: a pet whose MaxFinalAtk is 1500 fills 1500 / 2000 =
	/// 0.75 of it.
	/// </summary>
	public const float MaxAtkBaseValue = 2000;

	public UILabel PetCombatPowerLabel;
	public GameObject ItemParent;
	public KXScrollViewUtil ScrollViewUtil;
	
	// 出征按钮
	public UISprite FightStrikeSprite;
	
	public UISprite PetTypeSprite;
	public UILabel PetNameLabel;
	public UILabel PetLevelLabel;
	public UILabel PetCurrentAtkLabel;
	public UILabel PetNextAtkLabel;
	public UILabel PetSkillDesc;
	public GameObject SkillGo;
	public GameObject MaxLevelGo;
	public GameObject Arrow;
	public KXProgressBar AtkProgressBar;
	
	public GameObject UpgradePanel;
	public UILabel PetUpgradeNumLabel;
	public GameObject UpgradeMaxLevelGo;
	public GameObject UpgradeEventGo;
	public UISprite UpgradeUnitSprite;
	public UILabel UpgradePriceLabel;
	public UILabel UpgradeMaxPriceLabel;
	public GameObject Purchase;
	
	private UISprite mPurchaseUnit;
	private UILabel mPriceText;

	/// <summary>
	/// Mirrors the fight button's checked sprite; SetFightStatus keeps the two in step.
	/// </summary>
	private bool FightStrikeStatus;
	
	private  int CurrentIndex = -1;
	/// <summary>
	/// Maps a scroll item's position to its pet's position in PetList.
	/// </summary>
	private List<int> ItemIndexList = new List<int>();

	protected override void UIAwake() {
		base.UIAwake ();
		
		if (Purchase != null) {
			Transform t = Purchase.transform;
			mPurchaseUnit = t.FindChild ("Unit").GetComponent<UISprite> ();
			mPriceText = t.FindChild ("PriceText").GetComponent<UILabel> ();
		}
		
		int currentIndex = GameData.Singleton.GangContainer.GetCurrentPetIndexById();
		int PetCount = GameData.Singleton.GangContainer.PetList.Count;
		
		// With no current pet, the walk starts at the first pet.
		if (currentIndex == -1) {
			currentIndex = 0;
		}
		
		int count = 0;
		// Visits every pet once, starting at currentIndex and wrapping: with 4 pets and
		// currentIndex 2 the order is 2, 3, 0, 1, and if pet 3 is unavailable ItemIndexList
		// becomes [2, 0, 1].
		for (int i=currentIndex;i<PetCount+currentIndex;i++) {
			PetModel p = GameData.Singleton.GangContainer.PetList[i % PetCount] as PetModel;
			if(p.IsAvailability)
			{
				GameObject item = KXUI.BuildAndAddChild(ItemParent, KXItemUIStruct.PREFAB_UI_ITEM_UPGRADE);
				// Items are named by build order, counting only available pets; CurrentIndex still
				// indexes the full PetList, and ItemIndexList maps each item to its pet's position.
				item.name = count.ToString();
				KXUpgradeItem ui = item.GetComponent<KXUpgradeItem>();
				ui.SetData(p);
				ItemIndexList.Add(i % PetCount);
				count++;
			}
		}
		// When the starting pet is available it is scroll item 0, which matches the view being
		// reset to 0.
		CurrentIndex = currentIndex;
		ScrollViewUtil.Reset(0);
		ScrollViewUtil.mOnIndexChangeCallback = OnIndexChangeCallback;
	}

	protected override void PanelShow(){
		mLobby.BackId = Lobby.MAIN;
		ShowUI (Lobby.PLAYER_PROPERTY);
		ShowUI (Lobby.TITLE, new Title (true, Title.PET_INFO, false));
		RefreshCombatPower ();
		
		PetModel p = GameData.Singleton.GangContainer.PetList[CurrentIndex] as PetModel;
		
		SetPetParams (p);

		//Armor
		mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.Pet, 0, p.Id);
		mLobby.ShowCombatPower ();
	}
	
	private void RefreshCombatPower(){
		mLobby.RefreshCombatPower();
	}

	public void CheckClick(){
		PetModel mModel = GameData.Singleton.GangContainer.PetList[CurrentIndex] as PetModel;
		// The stored flag is flipped, so a tap on the current fighter deselects it by passing null
		// to SelectPet.
		FightStrikeStatus = !FightStrikeStatus;
		if (FightStrikeStatus) {
			GameData.Singleton.GangContainer.SelectPet(mModel);
			mLobby.ShowToast("选中了[ffff00]"+mModel.Name);
			DCEvent.onEvent("点击已出击按钮,选中"+mModel.Name);
		} else {
			GameData.Singleton.GangContainer.SelectPet(null);
			DCEvent.onEvent("点击已出击按钮,取消选中"+mModel.Name);
		}
		SetFightStatus (FightStrikeStatus);
		RefreshCombatPower ();
	}

	private void OnIndexChangeCallback(int index){
		// Only a change to a different pet triggers a redraw.
		if (CurrentIndex != ItemIndexList[index]) {
			CurrentIndex = ItemIndexList[index];
			SetPetParams((GameData.Singleton.GangContainer.PetList[CurrentIndex] as PetModel));
		}
	}

	private void SetPetParams(PetModel p){
		PetCombatPowerLabel.text = ((int)p.CombatPower).ToString ();
		UpgradeMaxPriceLabel.text = p.UpgradeMaxPrice.ToString ();
		
		Game.Singleton.SetSpriteName (PetTypeSprite, "Pet_Icon_"+p.Type.ToString());
		PetNameLabel.text = p.Name;
		PetLevelLabel.text = p.Level.ToString();
		PetCurrentAtkLabel.text = ((int)p.FinalAtk).ToString();
		PetNextAtkLabel.text = ((int)p.NextFinalAtk).ToString();
		
		if(p.GetSkillDesc()!=null){
			PetSkillDesc.text = p.GetSkillDesc ();
			SkillGo.SetActive (true);
		}else{
			SkillGo.SetActive (false);
		}
		
		// At max level, the arrow and next-attack value are hidden and the max-level marks replace
		// the upgrade button area.
		if(p.Level >= p.MaxLevel){
			MaxLevelGo.SetActive (true);
			Arrow.SetActive (false);
			
			UpgradeMaxLevelGo.SetActive (true);
			UpgradeEventGo.SetActive (false);
			
			PetNextAtkLabel.gameObject.SetActive(false);
		}else{
			MaxLevelGo.SetActive (false);
			Arrow.SetActive (true);
			
			UpgradeMaxLevelGo.SetActive (false);
			UpgradeEventGo.SetActive (true);
			
			PetNextAtkLabel.gameObject.SetActive(true);
		}
		
		AtkProgressBar.SetBgProgress (p.MaxFinalAtk / MaxAtkBaseValue);
		AtkProgressBar.SetEnergyProgress (p.FinalAtk / p.MaxFinalAtk);
		
		// The fight button shows only for owned pets, and is drawn as checked only when this pet
		// has the same Id as the game's current pet.
		FightStrikeSprite.gameObject.SetActive (p.IsBuy);
		if (GameData.Singleton.CurrentPetModel != null) {
			if (GameData.Singleton.CurrentPetModel.Id == p.Id) {
				SetFightStatus(true);
			} else {
				SetFightStatus(false);
			}
		} else {
			SetFightStatus(false);
		}
		
		Game.Singleton.SetSpriteName (mPurchaseUnit, ResourceNameUtil.BuildPurchaseID(p.PurchaseUnitId));
		mPriceText.text = p.Price.ToString();
		// Owned pets show the upgrade area and others the purchase area; exactly one of the two is
		// active.
		UpgradePanel.SetActive (p.IsBuy);
		Purchase.SetActive (!p.IsBuy);
		
		Game.Singleton.SetSpriteName (UpgradeUnitSprite, ResourceNameUtil.BuildPurchaseID(p.PurchaseUnitId));
		UpgradePriceLabel.text = p.UpgradePrice.ToString ();

		//Armor
		mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.Pet, 0, p.Id);
	}
	
	public void Buy(){
		PetModel mModel = GameData.Singleton.GangContainer.PetList[CurrentIndex] as PetModel;
		// 购买操作
		if (mLobby.Purchase(mModel.PurchaseUnitId, mModel.Price, "购买宠物 : " + mModel.Id)) {
			GameData.Singleton.GangContainer.PurchasePet(mModel);
			// A newly bought pet switches to the upgrade area and starts as not fighting.
			UpgradePanel.SetActive (mModel.IsBuy);
			Purchase.SetActive (!mModel.IsBuy);
			FightStrikeSprite.gameObject.SetActive (mModel.IsBuy);
			SetFightStatus(false);
		}
	}
	
	public void Upgrade(){
		PetModel mModel = GameData.Singleton.GangContainer.PetList[CurrentIndex] as PetModel;
		DCEvent.onEvent("点击升级"+mModel.Name+"按钮");
		if (mLobby.Purchase(mModel.UpgradeUnitId, mModel.UpgradePrice, "升级宠物 : " + mModel.Id)) {
			// 升级操作
			UpgradePet(mModel);
		}
	}
	
	/// <summary>
	/// Raises the level, recomputes the pet's values and redraws. If this pet is the fighting one,
	/// the current gang is recounted so its totals pick up the new values.
	/// </summary>
	private void UpgradePet(PetModel p){
		mLobby.ShowLevelUp ();
		p.UpgradeLevel();
		p.CountPetValue ();
		SetPetParams (p);
		
		if (GameData.Singleton.CurrentPetModel != null && p.Id == GameData.Singleton.CurrentPetModel.Id) {
			GameData.Singleton.CurrentGang.Count ();
		}
		
		if (p.Level >= p.MaxLevel) {
			MaxLevelGo.SetActive (true);
			Arrow.SetActive (false);
			UpgradeMaxLevelGo.SetActive (true);
			UpgradeEventGo.SetActive (false);
		}
		
		RefreshCombatPower ();
	}

	public void UpgradeMax(){
		PetModel mModel = GameData.Singleton.GangContainer.PetList[CurrentIndex] as PetModel;
		DCEvent.onEvent("点击一键满级"+mModel.Name+"按钮");
		// Payment is only asked for below max level; at max level a toast is shown and nothing is
		// charged.
		if (mModel.Level < mModel.MaxLevel) {
			// 购买操作
			if (mLobby.Purchase(mModel.UpgradeMaxUnitId, mModel.UpgradeMaxPrice, "宠物一键满级 " + mModel.Id)) {
				// 升级操作
				mModel.SetPetLevel(mModel.MaxLevel);
				// The level jumps straight to MaxLevel, then values, labels, gang totals and
				// combat power are refreshed as in UpgradePet.
				mModel.CountPetValue ();
				SetPetParams (mModel);
				if (GameData.Singleton.CurrentPetModel != null && mModel.Id == GameData.Singleton.CurrentPetModel.Id) {
					GameData.Singleton.CurrentGang.Count ();
				}
				RefreshCombatPower ();
				MaxLevelGo.SetActive (true);
				Arrow.SetActive (false);
				UpgradeMaxLevelGo.SetActive (true);
				UpgradeEventGo.SetActive (false);
			}
		} else {
			mLobby.ShowToast("宠物已经满级了");
		}
	}
	
	// 设置宠物出战情况
	private void SetFightStatus(bool s){
		// Keeps the flag and the button sprite in step; callers use this instead of setting the
		// flag alone.
		FightStrikeStatus = s;
		if (s) {
			Game.Singleton.SetSpriteName(FightStrikeSprite, "btn_Strike_checked");
		} else {
			Game.Singleton.SetSpriteName(FightStrikeSprite, "btn_Strike_");
		}
	}
}
