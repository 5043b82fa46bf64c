/*
 * Holds the character, armor, superhero and pet tables read from the CSV collection and joins them
 * with the player's saved purchases in the local database. Load fills the lists and links each
 * character row to its superhero and armor models by id. It then clears every purchase flag and
 * calls GetDataFormDb, which restores levels and purchase flags from two database tables and sets
 * the current character and pet in GameData. The purchase methods insert rows through db, which
 * only Load sets, so Load must run before them.
 */
using System;
using System.Collections;

public class GangContainer : DataLoder {

	private ArrayList armorList;			//护甲
	private ArrayList superManList;			//超人
	private ArrayList petList;				//宠物
	private ArrayList gangList;				//飞行士

	private int haveArmorCount;
	private int havePetCount;

	private int gangMaxLevel;

	private DbAccess db;

	public GangContainer ()
	{}

	public ArrayList ArmorList {
		get {
			return armorList;
		}
	}
	
	public ArrayList SuperManList {
		get {
			return superManList;
		}
	}
	
	public ArrayList PetList {
		get {
			return petList;
		}
		set {
			petList = value;
		}
	}

	public ArrayList GangList {
		get {
			return gangList;
		}
		set {
			gangList = value;
		}
	}

	public int HaveArmorCount {
		get {
			return haveArmorCount;
		}
		set {
			haveArmorCount = value;
		}
	}

	public int HavePetCount {
		get {
			return havePetCount;
		}
		set {
			havePetCount = value;
		}
	}

	public int GangMaxLevel {
		get {
			return gangMaxLevel;
		}
		set {
			gangMaxLevel = value;
		}
	}

	#region DataLoder implementation
	public void Load ()
	{
		// Each list is fetched only while it is still null, so a list already assigned through the
		// PetList or GangList setters is kept rather than replaced.
		if(armorList == null){
			armorList = (ArrayList)CsvHelper.CsvMgr.GetInstance().CsvParserCollection["ArmorAttribute.csv"];
		}
		if(superManList == null){
			superManList = (ArrayList)CsvHelper.CsvMgr.GetInstance().CsvParserCollection["SupermanAttribute.csv"];
		}
		if(petList == null){
			petList = (ArrayList)CsvHelper.CsvMgr.GetInstance().CsvParserCollection["PetAttribute.csv"];
		}
		if(gangList == null){
			gangList = (ArrayList)CsvHelper.CsvMgr.GetInstance().CsvParserCollection["Gangster.csv"];
		}

		db = DbMgr.Singleton.DbAccess;

		// Calls Count once the models are linked, and clears IsBuy so that purchase flags come
		// only from what GetDataFormDb reads from the database or seeds on a first run.
		foreach(Gang gang in gangList){
			gang.SuperManM = GetSuperManById(gang.SuperManId);
			gang.ArmorM = GetArmorById(gang.ArmorId);

			gang.Count();

			gang.IsBuy = false;
		}

		GetDataFormDb();
	}

	public void UpdateGangMaxLevel(int level){
		// Keeps the highest level seen: with gangMaxLevel 5, level 3 leaves it at 5 and level 7
		// raises it to 7.
		if(gangMaxLevel < level){
			gangMaxLevel = level;
		}
	}

	public void UpdateData(){
		// Rereads both tables onto the models that are already loaded; it uses db, so Load must
		// have run first.
		GetDataFormDb();
	}

	/// <summary>
	/// Each character row is read in column order: id, skill level, armor level, left pet level,
	/// right pet level, remaining exp. The two pet levels are parsed but never applied.
	/// </summary>
	private void GetDataFormDb(){
		// Character rows set skill level, armor level and remaining experience on the matching CSV
		// model, mark it bought and available, and call Count again with the new levels.
		ArrayList list = db.ReadFullTable(DbUtil.TABLE_PLAYER_PACKAGE_1);
		if(list != null && list.Count >0){
			foreach(string[] str in list){
				int index = 0;
				int id = int.Parse(str[index++]);
				int skillLevel = int.Parse(str[index++]);
				int armorLevel = int.Parse(str[index++]);
				int leftPetLevel = int.Parse(str[index++]);
				int rightPetLevel = int.Parse(str[index++]);
				float expLeft = float.Parse(str[index++]);

				Gang gang = GetGangById(id);
				if(gang != null){
					gang.SkillM.Level = skillLevel;
					gang.ArmorM.Level = armorLevel;
					gang.ExpLeft = expLeft;
					gang.IsAvailability = true;
					gang.IsBuy = true;

					gang.Count();
				}else{
					KXDebug.LogError("本地数据库存在gangId : " + id + ",但是服务器csv已经删掉");
				}
			}

			// The saved current id is looked up only after all rows are applied; an id that is not
			// in gangList leaves CurrentGang null.
			GameData.Singleton.CurrentGang = GetGangById(PlayerInfo.Singleton.CurGangId);
		}else{
			// An empty or missing table is treated as a first run: the first character in gangList
			// is marked bought, written to the table and made current.
			Gang gang = gangList[0] as Gang;
			gang.IsBuy = true;

			InsertGang(gang);

			SelectGang(gang);
		}

		ArrayList petList = db.ReadFullTable(DbUtil.TABLE_PLAYER_PACKAGE_2);
		havePetCount = 0;
		if(petList != null && petList.Count > 0){
			foreach(string[] str in petList){
				int index = 0;
				int id = int.Parse(str[index++]);
				int level = int.Parse(str[index++]);
				// As in the character loop, a saved pet id missing from the spreadsheet is logged
				// and skipped.
				PetModel model = GetPetById(id);
				if(model == null){
					KXDebug.LogError("本地数据库存在petId : " + id + ",但是服务器csv已经删掉");
					continue;
				}
				model.Level = level;
				model.IsBuy = true;
				model.IsAvailability = true;
				model.CountPetValue();

				// Counted from zero on each read, so UpdateData does not count the same pets twice.
				havePetCount++;
			}
		}
		// Runs whether or not any pet rows exist; a saved id with no matching pet leaves
		// CurrentPetModel null.
		GameData.Singleton.CurrentPetModel = GetPetById(PlayerInfo.Singleton.CurPetId);
	}
	#endregion
	private void InsertGang(Gang gang){
		db.InsertInto(DbUtil.TABLE_PLAYER_PACKAGE_1, gang.GetColumnsValues());
	}

	private void InsertPet(PetModel p){
		db.InsertInto(DbUtil.TABLE_PLAYER_PACKAGE_2, p.GetColumnsValues());
	}

	public void SelectGang(Gang g){
		GameData.Singleton.CurrentGang = g;
		// A null character clears the selection and stores 0 as the saved id; otherwise Count is
		// called on it after it becomes current.
		PlayerInfo.Singleton.CurGangId = g == null ? 0 : g.Id;
		if(g != null){
			g.Count();
		}
	}
	public void SelectGang(int id){
		SelectGang(GetGangById(id));
	}

	public void SelectPet(PetModel p){
		GameData.Singleton.CurrentPetModel = p;
		PlayerInfo.Singleton.CurPetId = p == null ? 0 : p.Id;
		if(p != null){
			p.CountPetValue();
		}
	}
	public void SelectPet(int id){
		SelectPet(GetPetById(id));
	}

	public void PurchaseGang(int id){
		PurchaseGang(GetGangById(id));
	}
	public void PurchaseGang(Gang g){
		// A character that is already bought returns at once, so a repeated purchase inserts no
		// second row and does not rerun the mission check.
		if(g.IsBuy){
			return;
		}
		g.IsBuy = true;
		InsertGang(g);

		GameData.Singleton.MissionContainer.CheckActivateArmor();
	}

	public void PurchasePet(PetModel p){
		if(p.IsBuy){
			return;
		}
		p.IsBuy = true;
		InsertPet (p);
		GameData.Singleton.GangContainer.HavePetCount++;
		GameData.Singleton.MissionContainer.CheckHavePetCount();
	}

	public void PurchasePet(int id){
		PurchasePet(GetPetById(id));
	}

	public int GetCurrentPetIndexById(){
		return GetPetIndexById(PlayerInfo.Singleton.CurPetId);
	}

	public int GetCurrentGangIndexById(){
		return GetGangIndexById(PlayerInfo.Singleton.CurGangId);
	}

	/// <summary>
	/// Linear search by id that returns the position of the first match, or -1 when the list is
	/// null or holds no such id; GetPetIndexById and GetIndexById work the same way on other lists.
	/// </summary>
	public int GetGangIndexById(int id){
		if(gangList != null){
			for(int i = 0,iMax = gangList.Count;i < iMax;i++){
				Gang gang = gangList[i] as Gang;
				if(gang.Id == id){
					return i;
				}
			}
		}
		return -1;
	}

	public int GetPetIndexById(int id){
		if(petList != null){
			for(int i = 0,iMax = petList.Count;i < iMax;i++){
				PetModel model = petList[i] as PetModel;
				if(model.Id == id){
					return i;
				}
			}
		}
		return -1;
	}

	public bool IsByGangById(int id){
		Gang gang = GetGangById(id);
		if(gang != null && gang.IsBuy){
			return true;
		}
		return false;
	}

	public Gang GetGangById(int id){
		if(gangList != null){
			for(int i = 0,iMax = gangList.Count;i < iMax;i++){
				Gang gang = gangList[i] as Gang;
				if(gang.Id == id){
					return gang;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// The index getters load their list on first use if Load has not run yet; an index outside the
	/// list throws from ArrayList.
	/// </summary>
	public ArmorModel GetArmorByIndex(int i){
		if(ArmorList == null){
			armorList = (ArrayList)CsvHelper.CsvMgr.GetInstance().CsvParserCollection["ArmorAttribute.csv"];
		}
		return ArmorList[i] as ArmorModel;
	}
	public SuperManModel GetSuperManByIndex(int i){
		if(SuperManList == null){
			superManList = (ArrayList)CsvHelper.CsvMgr.GetInstance().CsvParserCollection["SupermanAttribute.csv"];
		}
		return SuperManList[i] as SuperManModel;
	}
	public PetModel GetPetByIndex(int i){
		if(PetList == null){
			petList = (ArrayList)CsvHelper.CsvMgr.GetInstance().CsvParserCollection["PetAttribute.csv"];
		}
		return PetList[i] as PetModel;
	}

	public ArmorModel GetArmorById(int id){
		if(ArmorList == null){
			armorList = (ArrayList)CsvHelper.CsvMgr.GetInstance().CsvParserCollection["ArmorAttribute.csv"];
		}
		return (ArmorModel)GetDataModelById(id, armorList);
	}
	public SuperManModel GetSuperManById(int id){
		if(SuperManList == null){
			superManList = (ArrayList)CsvHelper.CsvMgr.GetInstance().CsvParserCollection["SupermanAttribute.csv"];
		}
		return (SuperManModel)GetDataModelById(id, superManList);
	}
	public PetModel GetPetById(int id){
		if(PetList == null){
			petList = (ArrayList)CsvHelper.CsvMgr.GetInstance().CsvParserCollection["PetAttribute.csv"];
		}
		return (PetModel)GetDataModelById(id, petList);
	}

	/// <summary>
	/// Shared lookup for the three By-Id getters: it returns the first entry whose Id matches, or
	/// null when none does, and the caller casts the result to the concrete model type.
	/// </summary>
	private CombatantUnit GetDataModelById(int id,ArrayList list){
		if(list != null){
			for(int i = 0,iMax = list.Count;i < iMax;i++){
				CombatantUnit model = list[i] as CombatantUnit;
				if(model.Id == id){
					return model;
				}
			}
		}
		return null;

	}

	
	public int GetIndexById(int id, ArrayList list){
		if(list != null){
			for(int i = 0,iMax = list.Count;i < iMax;i++){
				CombatantUnit model = list[i] as CombatantUnit;
				if(model.Id == id){
					return i;
				}
			}
		}
		return -1;		
	}
}
