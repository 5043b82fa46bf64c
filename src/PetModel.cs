/*
 * Holds one pet's catalogue data and level, derives its tier from the id, prices its upgrades and
 * computes its attack and skill bonus. onLoadCsvToObject builds a fresh instance from a CSV row,
 * sets tier and MaxLevel through FilterPetTypeById, then computes attack values through
 * CountPetValue. SetPetLevel and UpgradeLevel change Level and queue a write of it to the pet
 * table row keyed by Id, but they do not recompute attack values, so CountPetValue must be called
 * again afterwards. Skill bonus and description are chosen by matching Id against the four
 * constants.
 */
using UnityEngine;
using System;

/// <summary>
/// 宠物模型.
/// </summary>
public class PetModel : CombatantUnit , IResolver
{  
    /// <summary>
    /// Pet ids matched by GetSkillBuffValue and GetSkillDesc, each selecting one of the
    /// GetXSkillBuffValue formulas.
    /// </summary>
    public const int MEIRENYU = 72001;
    public const int ZHIMAHU = 72002;
    public const int LELE = 72003;
    public const int HUANGJINFEINIAO = 73001;
	/// <summary>
	/// Tier set by FilterPetTypeById from the id's second digit; every upgrade price and item
	/// getter below branches on it.
	/// </summary>
	private PetType type;

    /// <summary>
    /// 速度.
    /// </summary>
    private float intSpeed;

    /// <summary>
    /// 是否已购买.
    /// </summary>
    private bool isBuy;

    /// <summary>
    /// 商品编号.
    /// </summary>
    private int purchaseUnitId;

    /// <summary>
    /// 价格.
    /// </summary>
    private float price;

    /// <summary>
    /// VIP专享.
    /// </summary>
    private bool vipOnly;

    /// <summary>
    /// 战斗力评价.
    /// </summary>
    private float combatPower;

    /// <summary>
    /// Initializes a new instance of the <see cref="PetModel"/> class.
    /// </summary>
    public PetModel() 
	{ 
		// Every instance, including those made by onLoadCsvToObject, gets its own Attribute, so
		// the parser can write into it at once.
		CombatantUnitType = global::CombatantUnitType.PET;
        Attribute = new Attribute();

    }

    /// <summary>
    /// 资料库栏位.
    /// </summary>
    public static string[] Columns = {"petId", "petLevel"};
	
	/// <summary>
	/// 获取或设置类型
	/// </summary>
	/// <value>类型</value>
	public PetType Type {
		get { return type; }
		set { type = value; }
	}
	
	/// <summary>
	/// 速度.
	/// </summary>
	/// <value>The int speed.</value>
	public float IntSpeed {
		get { return intSpeed; }
		set { intSpeed = value; }
	}
	
	/// <summary>
	/// 是否已购买.
	/// </summary>
	/// <value><c>true</c> if this instance is buy; otherwise, <c>false</c>.</value>
	public bool IsBuy {
		get { return isBuy; }
		set { isBuy = value; }
	}
	
	/// <summary>
	/// 商品编号.
	/// </summary>
	/// <value>The purchase unit identifier.</value>
	public int PurchaseUnitId {
		get { return purchaseUnitId; }
		set { purchaseUnitId = value; }
	}
	
	/// <summary>
	/// 价格.
	/// </summary>
	/// <value>The price.</value>
	public float Price {
		get { return price; }
		set { price = value; }
	}
	
	/// <summary>
	/// VIP专享.
	/// </summary>
	/// <value><c>true</c> if this instance is vip only; otherwise, <c>false</c>.</value>
	public bool VipOnly {
		get { return vipOnly; }
		set { vipOnly = value; }
	}

    public int UpgradeMaxUnitId
    {
        get
        {
            return 10007;
        }
    }

    /// <summary>
    /// Returns 50, 70, 120, 290 or 3000 for tiers D to S, and 0 for any other tier value.
    /// </summary>
    public int UpgradeMaxPrice
    {
        get
        {
            var price = 0;
            if (type == PetType.D) price = 50;
            else if (type == PetType.C) price = 70;
            else if (type == PetType.B) price = 120;
            else if (type == PetType.A) price = 290;
            else if (type == PetType.S) price = 3000;
            return price;
        }
    }

    /// <summary>
    /// 梯级升级物品编号
    /// </summary>
    public int UpgradeUnitId
    {
        get
        {
            // The starting value doubles as the fallback for a tier outside D to S; D and C keep
            // 10003, while B, A and S switch to 10007.
            var unitId = 10003;
            if (type == PetType.D) unitId = 10003;
            else if (type == PetType.C) unitId = 10003;
            else if (type == PetType.B) unitId = 10007;
            else if (type == PetType.A) unitId = 10007;
            else if (type == PetType.S) unitId = 10007;
            return unitId;
        }
    }

    public int UpgradePrice
    {
        get
        {
            // D and C grow linearly, so a D pet at level 5 costs 1000 + 4 * 100 = 1400. B costs 5
            // below level 15 and 10 from 15 on. For A and S, (Level-1)/10 and (Level-1)/5 are
            // integer divisions done before CeilToInt, so A gives 5 at level 10 and (1+1)*5 = 10
            // at level 11, while S steps every five levels, with level 6 giving 10. Any other tier
            // yields 0.
            var value = 0;
            if (type == PetType.D) value = 1000 + (Level - 1) * 100;
            else if (type == PetType.C) value = 2000 + (Level - 1) * 100;
            else if (type == PetType.B) value = Level < 15 ? 5 : 10;
            else if(type == PetType.A)value = (Mathf.CeilToInt((Level-1)/10)+1)*5;
            else if(type == PetType.S)value = (Mathf.CeilToInt((Level-1)/5)+1)*5;

            return value;
        }
    }

    /// <summary>
    /// Picks 10003 while Level is at most l, and 10007 above it.
    /// </summary>
    private int GetUpgradeId(int l)
    {
        if (Level <= l) return 10003;
        else return 10007;
    }

    /// <summary>
    /// Up to l the price is 1000 per level; above l it is 10 per level past l, so with l = 20 a
    /// level 25 pet gives 10 * 5 = 50.
    /// </summary>
    private int GetUpgradePrice(int l)
    {
        if (Level <= l) return 1000 * Level;
        else return 10 * (Level - l);
    }

    /// <summary>
    /// 战斗力评价.
    /// </summary>
    /// <value>The combat power.</value>
    public float CombatPower
    {
        get { return combatPower; }
    }

    /// <summary>
    /// Evaluates FinalValueFormula at the current level, the next level and MaxLevel from the same
    /// Attribute inputs. It then scores combat power from FinalAtk alone, with the other three
    /// inputs fixed at zero. MaxLevel must already be set, which FilterPetTypeById does.
    /// </summary>
    public void CountPetValue() {
        FinalAtk = FormulaUtil.FinalValueFormula(Attribute.IntAtt, Attribute.AttUp, Level, Attribute.AttTimes);
        NextFinalAtk = FormulaUtil.FinalValueFormula(Attribute.IntAtt, Attribute.AttUp, Level + 1, Attribute.AttTimes);
        MaxFinalAtk = FormulaUtil.FinalValueFormula(Attribute.IntAtt, Attribute.AttUp, MaxLevel, Attribute.AttTimes);
        combatPower = FormulaUtil.GangsterCombatPowerFormula(FinalAtk,0,0,0);
    }

    #region IResolver 成员

    /// <summary>
    /// Ignores this instance and returns a new PetModel. Cells are read in a fixed order: id, name,
    /// base attack, attack growth, attack multiplier, skill, availability flag, purchase item id
    /// and price; any nonzero flag counts as available. A short row throws
    /// IndexOutOfRangeException, and a non-numeric cell throws FormatException.
    /// </summary>
    public IResolver onLoadCsvToObject(string[] values) {
		int i = 0;
		PetModel pm = new PetModel ();
		pm.Id = int.Parse(values[i++]);
		pm.Name = values[i++];
		// Must run before CountPetValue, which reads the MaxLevel set here.
		pm.FilterPetTypeById(pm.Id);
		pm.Attribute.IntAtt = float.Parse(values[i++]);
		pm.Attribute.AttUp = float.Parse(values[i++]);
		pm.Attribute.AttTimes = float.Parse(values[i++]);
		pm.Attribute.Skill = int.Parse(values[i++]);
		pm.IsAvailability = int.Parse(values[i++])==0?false:true;
		pm.PurchaseUnitId = int.Parse(values[i++]);
		pm.Price = float.Parse(values[i++]);
        pm.IsBuy = false;
        pm.CountPetValue();
		return pm;
	}
	
	/// <summary>
	/// Reads the second character of the id's decimal string, so 72001 gives "2" and tier B, and
	/// 73001 gives "3" and tier A. Other characters fall back to D, and every branch sets MaxLevel
	/// to 30. An id whose string is shorter than two characters makes Substring throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public void FilterPetTypeById(int id) {
        string typeString = id.ToString().Substring(1,1);
        if (typeString.Equals("0"))
        {
            type = PetType.D;
            MaxLevel = 30;
        }
        else if (typeString.Equals("1")) {
            type = PetType.C;
            MaxLevel = 30;
        }
        else if (typeString.Equals("2")) {
            type = PetType.B;
            MaxLevel = 30;
        }
        else if (typeString.Equals("3")) {
            type = PetType.A;
            MaxLevel = 30;
        }
        else if (typeString.Equals("4")) {
            type = PetType.S;
            MaxLevel = 30;
        }
        else
        {
            type = PetType.D;
            MaxLevel = 30;
        }
    }
	
	/// <summary>
	/// Writes the level straight to the petLevel column, without touching the daily counter or
	/// recomputing attack values.
	/// </summary>
	public void SetPetLevel(int level){
		Level = level;
		UpgradeDbValue (Columns [1], Level.ToString ());
	}
	
	/// <summary>
	/// First bumps the player's daily pet-upgrade counter, which persists that counter and runs the
	/// daily mission check. Then it raises Level by one and persists the new level.
	/// </summary>
	public void UpgradeLevel(){
		PlayerInfo.Singleton.DailyUpgradePet++;
		Level++;
		UpgradeDbValue (Columns[1], Level.ToString ());
	}
	
	public void UpgradeDbValue(string col,string colvalue){
		UpgradeDbValue(new string[]{col},new string[]{colvalue});
	}
	
	/// <summary>
	/// Targets the pet package row whose petId equals this pet's Id; cols and colsvalues are paired
	/// by index.
	/// </summary>
	public void UpgradeDbValue(string[] cols,string[] colsvalues){
		// The write runs on the main thread: at once when called there, else in its next Update.
		Game.Singleton.QueueOnMainThread(()=>{
			DbMgr.Singleton.DbAccess.UpdateInto(DbUtil.TABLE_PLAYER_PACKAGE_2,cols,colsvalues,Columns[0],Id.ToString());     
		});
	}
	
	/// <summary>
	/// Returns id and level in Columns order, each wrapped in single quotes, so pet 72001 at level
	/// 3 gives '72001' and '3'.
	/// </summary>
	public string[] GetColumnsValues() {
		string[] values = new string[] {
			Id.ToString (),Level.ToString ()
		};
		for(int i=0;i<values.Length;i++){
			values[i] = "'"+values[i]+"'";
		}
		return values;
	}

    #endregion

    #region 宠物技能

    /// <summary>
    /// 获取技能加成
    /// </summary>
    /// <returns>float:技能加成</returns>
    public float GetSkillBuffValue()
    {
        // Returns the skill percentage as a fraction: a MEIRENYU pet at level 11 has 1.5 percent,
        // which comes back as 0.015. Ids outside the four constants get 0.
        switch (Id)
        {
            case MEIRENYU:
                return Get72001SkillBuffValue() / 100;
            case ZHIMAHU:
                return Get72002SkillBuffValue() / 100;
            case LELE:
                return Get72003SkillBuffValue() / 100;
            case HUANGJINFEINIAO:
                return Get73001SkillBuffValue() / 100;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 获取技能描述
    /// </summary>
    /// <returns></returns>
    public string GetSkillDesc()
    {
        // Uses the same percentage, not divided by 100, between bracketed hex colour tags. Unknown
        // ids return null, which callers must handle.
        switch (Id)
        {
            case MEIRENYU:
                return "[ffffff]战机生命值每秒回复[00ff00]" + Get72001SkillBuffValue() + "%";
            case ZHIMAHU:
                return "[ffffff]战机攻击力提升[00ff00]" + Get72002SkillBuffValue() + "%";
            case LELE:
                return "[ffffff]战机防御力提升[00ff00]" + Get72003SkillBuffValue() + "%";
            case HUANGJINFEINIAO:
                return "[ffffff]每局游戏得分加成[00ff00]" + Get73001SkillBuffValue() + "%";
            default:
                return null;
        }
    }

    /// <summary>
    /// 美人鱼技能加成
    /// </summary>
    /// <returns></returns>
    public float Get72001SkillBuffValue()
    {
        // Level 1 gives 0.5 and each further level adds 0.1, so level 30 gives 3.4.
        return (Level - 1) * 0.1f + 0.5f;
    }

    /// <summary>
    /// 纸马虎技能加成
    /// </summary>
    /// <returns></returns>
    public float Get72002SkillBuffValue()
    {
        // Level 1 gives 5 and each further level adds 0.5, so level 30 gives 19.5.
        return (Level - 1) * 0.5f + 5;
    }

    /// <summary>
    /// 乐乐技能加成
    /// </summary>
    /// <returns></returns>
    public float Get72003SkillBuffValue()
    {
        // Same curve as Get72002SkillBuffValue.
        return (Level-1)*0.5f+5;
    }

    public float Get73001SkillBuffValue()
    {
        // Starts at 10 and adds 0.5 per level, reaching 24.5 at level 30.
        return (Level - 1) * 0.5f + 10;
    }

    #endregion
}
