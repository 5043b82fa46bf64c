/*
 * Binds one mission row. SetMission writes the description, reward and progress text from a
 * MissionModel and chooses between the Go and Taken buttons. Go and Taken report an event and
 * notify their listeners, and Taken first asks MissionContainer for the reward.
 */
using System;
using UnityEngine;

public class KXMissionItem : KXUI {

	public UILabel MissionDesc;		// 描述
	public UILabel MissionDescShadow;
	public UILabel MissionReward;	// 奖励描述
	public UILabel MissionRewardShadow;
	public UILabel MissionProgress;	// 任务进度
	public GameObject GoGameObject;
	public GameObject TakenGameObject;

	private MissionModel missionModel;
	public MissionModel MissionModel
	{
		get { return missionModel; }
	}
	public Action<KXMissionItem> TakenListener { get; set; }
	public Action<KXMissionItem> GoListener { get; set; }

	public void  SetMission(MissionModel mm) 
	{
		if(mm != null)
		{
			missionModel = mm;
			MissionDesc.text = mm.MissionDesc;
			MissionDescShadow.text = mm.MissionDesc;
			// With BonusItem Gold and Qty 5 the text ends in Goldx[ffff00]5, where the quantity
			// carries an NGUI color tag.
			MissionReward.text = "奖励 : " + mm.BonusItem + "x[ffff00]" + mm.Qty;
			MissionRewardShadow.text = "奖励 : " + mm.BonusItem + "x[ffff00]" + mm.Qty;
			MissionProgress.text = mm.CompleteProgress + "/" + mm.CompleteTotal;

		// A complete, rewarded mission hides both buttons, a complete but unclaimed one shows only
		// Taken, and an unfinished one shows only Go.
		if (mm.IsComplete == true) 
		{
			if (mm.IsGetReward == true) 
			{
				this.SetGOActive(GoGameObject, false);
				this.SetGOActive(TakenGameObject, false);
			} 
			else 
			{
				this.SetGOActive(GoGameObject, false);
				this.SetGOActive(TakenGameObject, true);
			}
		} 
		else 
		{
				this.SetGOActive(GoGameObject, true);
				this.SetGOActive(TakenGameObject, false);
		}
		}
		// A mission whose SwitchId is Lobby.PANEL_NONE never shows Go, whatever its state.
		if (mm != null && mm.SwitchId == Lobby.PANEL_NONE)
			SetGOActive(GoGameObject, false);
	}
	public void UpdateData()
	{
		this.SetMission (missionModel);
	}

	public void  Go() {
		DCEvent.onEvent ("点击前往"+missionModel.MissionDesc+"按钮");
		if (GoListener != null) 
		{
			GoListener ( this);
		}
	}

	public void  Taken() {
		DCEvent.onEvent ("点击获取奖励"+missionModel.MissionDesc+"按钮");
		GameData.Singleton.MissionContainer.GetMissionReward (missionModel);
		if (TakenListener != null) 
		{
			TakenListener (this);
		}
	}
}
