/*
 * Keeps the player's item bag as a list of materials read from a database table and grants rewards
 * by id. CheckGoods sends currency ids to PlayerInfo totals and bag item ids to ResumeMaterialQty.
 * The consume, resume and set methods change the in-memory entry, adding one if the id is missing,
 * and UpdateMaterialQty then writes that quantity back to the table.
 */
using System;
using System.Collections;

public class MaterialPackageContainer : DataLoder{
	
	private ArrayList materialList;		//道具列表
	
	public MaterialPackageContainer ()
	{}
	
	public ArrayList MaterialList {
		get {
			return materialList;
		}
	}

	#region DataLoder implementation
	public void Load ()
	{
		GetMaterialDb();
	}
	#endregion

	private void GetMaterialDb(){
		// The list is replaced on each load, and each row is read as id, name and quantity in
		// column order.
		materialList = new ArrayList ();

		ArrayList list = DbMgr.Singleton.DbAccess.ReadFullTable(DbUtil.TABLE_PLAYER_PACKAGE_3);
		if(list != null && list.Count > 0){
			foreach(string[] str in list){
				KXMaterial m = new KXMaterial();
				int index = 0;

				m.Id = int.Parse(str[index++]);
				m.Name = str[index++];
				m.Qty = int.Parse(str[index++]);
				materialList.Add(m);

			}
		}
	}
	
	public int GetQtyById(int materialId){
		foreach(KXMaterial m in materialList){
			if(m.Id == materialId){
				return m.Qty;
			}
		}
		// An id that is not in the bag counts as 0.
		return 0;
	}

	public void CheckGoods(RewardModel r,string reason = ""){
		CheckGoods(r.ItemId,r.Qty,reason);
	}
	public void CheckGoods(SignModel s,string reason = ""){
		CheckGoods(s.itemId,s.qty,reason);
	}

	public void CheckGoods(KXMaterial m,string reason = ""){
		CheckGoods(m.Id,m.Qty,reason);
	}

	/// <summary>
	/// An id named in neither branch changes nothing but is still reported below. A null reason
	/// skips the DCCoin and DCItem calls, while the default empty string still makes them.
	/// </summary>
	public void CheckGoods(int materialId , int qty,string reason = ""){
		if(materialId == KXMaterial.COIN_ID){
			PlayerInfo.Singleton.TotalCoin += qty;
			if(reason != null){
				DCCoin.gain(reason,"金币",qty,PlayerInfo.Singleton.TotalCoin);
			}
		}else if(materialId == KXMaterial.SHIELD_ID){
			PlayerInfo.Singleton.TotalShield += qty;
		}else if(materialId == KXMaterial.STAMINA_ID){
			PlayerInfo.Singleton.CurStamina += qty;
		}else if(materialId == KXMaterial.BOMB_ID){
			PlayerInfo.Singleton.TotalBomb += qty;
		}else if(materialId == KXMaterial.DIAMOND_ID){
			PlayerInfo.Singleton.TotalDiamond += qty;
			if(reason != null){
				DCCoin.gain(reason,"钻石",qty,PlayerInfo.Singleton.TotalDiamond);
			}
		}else if(materialId == KXMaterial.RUSH_3_WAVES_ID || materialId == KXMaterial.DEATH_RUSH_3_WAVES_ID || materialId == KXMaterial.DEATH_RALLY_ID || materialId == KXMaterial.EXP_SMALL_ID || materialId == KXMaterial.EXP_MEDIUM_ID || materialId == KXMaterial.EXP_LARGE_ID){
			ResumeMaterialQty(materialId,qty);
		}
		if(reason != null){
			DCItem.get(KXMaterial.GetName(materialId),"道具",qty,reason);
		}
	}
	
	/// <summary>
	/// An id that is not yet in the bag is added with the consumed amount taken off, which the
	/// quantity setter clamps to 0.
	/// </summary>
	public void ConsumeMaterialQty(int id , int consumeQty){
		KXMaterial m = null;
		foreach(KXMaterial tmp in materialList){
			if(tmp.Id == id){
				// Only the first entry with this id is changed.
				tmp.Qty -= consumeQty;
				m = tmp;
				break;
			}
		}
		if(m == null){
			m = new KXMaterial(id,-consumeQty);
			materialList.Add(m);
		}
		UpdateMaterialQty(m);
	}
	
	public void ResumeMaterialQty(int id , int resumeQty){
		KXMaterial m = null;
		foreach(KXMaterial tmp in materialList){
			if(tmp.Id == id){
				tmp.Qty += resumeQty;
				m = tmp;
				break;
			}
		}
		if(m == null){
			m = new KXMaterial(id,resumeQty);
			materialList.Add(m);
		}
		UpdateMaterialQty(m);
	}
	
	public void SetMaterialQty(int id , int qty){
		KXMaterial m = null;
		foreach(KXMaterial tmp in materialList){
			if(tmp.Id == id){
				tmp.Qty = qty;
				m = tmp;
				break;
			}
		}
		if(m == null){
			m = new KXMaterial(id,qty);
			materialList.Add(m);
		}
		UpdateMaterialQty(m);
	}
	
	private void UpdateMaterialQty(KXMaterial m){
		// Looks for a saved row whose Columns[0] value equals the id. If one exists, only its
		// Columns[2] value is overwritten with the new quantity; otherwise the whole material is
		// inserted as a new row.
		ArrayList list = DbMgr.Singleton.DbAccess.SelectWhere(DbUtil.TABLE_PLAYER_PACKAGE_3, new String[] {"*"}, new String[] {KXMaterial.Columns[0]}, new String[] {"="}, new String[] {m.Id.ToString()});
		if (list != null && list.Count > 0) {
			DbMgr.Singleton.DbAccess.UpdateInto(DbUtil.TABLE_PLAYER_PACKAGE_3, new String[] {KXMaterial.Columns[2]}, new String[]{m.Qty.ToString()},KXMaterial.Columns[0], m.Id.ToString());
		} else {
			DbMgr.Singleton.DbAccess.InsertInto(DbUtil.TABLE_PLAYER_PACKAGE_3, m.GetColumnsValues());
		}
	}
}
