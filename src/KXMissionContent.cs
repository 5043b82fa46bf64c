/*
 * Fills one mission tab's grid with items for missions that are open but not yet rewarded, and
 * removes an item once its reward is taken. For MissionType "3" or "4", a null
 * GameData.Singleton.STime shows NetStatusGo and skips the list. The status flag that records this
 * is fixed in UIStart and also gates UpdateData. The Go and Taken callbacks of each item go to
 * this class, which forwards panel switches and notification updates to the KXMissionPanel given
 * through SetMissionPanel.
 */
using UnityEngine;
using System.Collections;

public class KXMissionContent : KXUI
{
	public string MissionType;
	private KXMissionPanel mKXMissionPanel;
	public UIGrid Grid;
    public GameObject NetStatusGo;
    private bool status;

    protected override void UIStart()
    {

        if (MissionType == "4" || MissionType == "3")
        {
            status = GameData.Singleton.STime == null;
        }
        else
        {
            status = false;
        }

        SetGOActive(NetStatusGo, status);
		if(!status){
			ArrayList list = GameData.Singleton.MissionContainer.getMissionList(MissionType);
			if(list != null){
				int itemCount = list.Count;
				for(int i = 0;i<itemCount;i++){
					MissionModel mm = list[i] as MissionModel;
					// Missions that are closed or already rewarded get no item.
					if(mm.IsOpen && !mm.IsGetReward){
						GameObject go = BuildAndAddChild(Grid.gameObject,KXItemUIStruct.PREFAB_UI_ITEM_MISSION);
						if(go != null&&mm!=null){
							KXMissionItem kmi = go.GetComponent<KXMissionItem>();
							kmi.SetMission(mm);
							kmi.GoListener =GoCallback;
							kmi.TakenListener =TakenCallback;
						}
					}
				}
				// Repositioning is requested once after all items are added.
				Grid.repositionNow = true;
			}
		}
    }

    public void UpdateData()
    {
        if (!status)
        {
			// Walks the grid's children and skips any child without a KXMissionItem.
			for(int i = 0,itemCount = Grid.transform.childCount;i<itemCount;i++){
				GameObject go = Grid.transform.GetChild(i).gameObject;
				KXMissionItem kmi = go.GetComponent<KXMissionItem>();
				if(kmi != null){
					kmi.UpdateData();
				}
			}
		}
    }
	
	public void SetMissionPanel(KXMissionPanel m){
		mKXMissionPanel = m;
	}
	
	private void GoCallback(KXMissionItem mi){
		if(mKXMissionPanel != null){
			mKXMissionPanel.SwitchPanel(mi.MissionModel.SwitchId);
		}
	}
	
	private void TakenCallback(KXMissionItem mi){
		for(int i = 0,itemCount = Grid.transform.childCount;i<itemCount;i++){
			GameObject go = Grid.transform.GetChild(i).gameObject;
			KXMissionItem kmi = go.GetComponent<KXMissionItem>();
			// Items are matched by MissionId; the first match is destroyed, the grid is
			// repositioned and the notification is updated before the reward toast, and then the
			// loop stops.
			if(kmi != null && mi.MissionModel.MissionId == kmi.MissionModel.MissionId){
				if(go != null){
					Destroy(go);
					Grid.repositionNow = true;
					if(mKXMissionPanel != null){
						mKXMissionPanel.UpdateNotification();
					}
					mKXMissionPanel.ShowToast("[ffffff]" + mi.MissionModel.BonusItem +"[ffff00]x"+ mi.MissionModel.Qty);
				}
				break;
			}
		}
	}
}
