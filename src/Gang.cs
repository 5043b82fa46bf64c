/*
 * Holds one gang: its purchase and availability state, the ids and models of its superman, armour,
 * skill and two pets, and the stats derived from them. onLoadCsvToObject parses config rows and
 * creates the SkillModel itself, while the armour and pet models are set from outside. Count
 * recomputes attack, defence, hp, bomb damage and combat power from the armour model, the skill
 * level and the current pet, and the damage helpers read those cached values. Level and
 * leftover-experience changes are persisted column by column through UpgradeDbValue, which queues
 * the update on the main thread keyed by gangId.
 */
using System;

// 帮派实体
public class Gang : IResolver
{
    public const int KX = 1001;
    public const int TX = 1002;
    public const int CX = 1003;
    public const int HX = 1004;
    public const int XX = 1005;

    #region 构造函数

    public Gang()
    {
    }

    #endregion

    // 列
    public static string[] Columns = new string[]{
        "gangId",
        "bombLevel",
        "ArmorLevel",
        "LeftPetLevel",
        "RightPetLevel",
        "ExpLeft"
    };

    #region 属性设置

    /// <summary>  
    ///  是否购买
    /// </summary>
    private bool isBuy;
    public bool IsBuy
    {
        get { return isBuy; }
        // Setting true adds one to the container's armour count only when isBuy was false.
        // Setting false never subtracts.
        set
        {
            if (value && !isBuy)
            {
                GameData.Singleton.GangContainer.HaveArmorCount++;
            }
            isBuy = value;
        }
    }

    /// <summary>        
    /// 是否可用
    /// </summary>
    private bool isAvailability;
    public bool IsAvailability
    {
        get { return isAvailability; }
        set { isAvailability = value; }
    }

    /// <summary>        
    /// 总攻击值
    /// </summary>
    private float finalAtk;
    public float FinalAtk
    {
        get { return finalAtk; }
    }

    /// <summary>        
    /// 总防御值
    /// </summary>
    private float finalDef;
    public float FinalDef
    {
        get { return finalDef; }
    }

    /// <summary>        
    /// 总生命值
    /// </summary>
    private float finalHp;
    public float FinalHp
    {
        get { return finalHp; }
    }

    /// <summary>        
    /// 炸弹伤害值
    /// </summary>
    private float bombDamage;
    public float BombDamage
    {
        get { return bombDamage; }
    }
    /// <summary>
    /// Count writes this at skill level + 1; the public setter lets callers overwrite it until the
    /// next Count.
    /// </summary>
    private float nextBombDamage;
    public float NextBombDamage
    {
        get { return nextBombDamage; }
        set
        {
            nextBombDamage = value;
        }
    }

    /// <summary>        
    /// 战斗力
    /// </summary>
    private float combatPower;
    public float CombatPower
    {
        get { return combatPower; }
    }

    /// <summary>        
    /// 超人id
    /// </summary>
    private int superManId;
    public int SuperManId
    {
        get { return superManId; }
        set { superManId = value; }
    }

    /// <summary>        
    /// 战甲id
    /// </summary>
    private int armorId;
    public int ArmorId
    {
        get { return armorId; }
        set { armorId = value; }
    }

    /// <summary>        
    /// 技能id
    /// </summary>
    private int skillId;
    public int SkillId
    {
        get { return skillId; }
        set { skillId = value; }
    }

    /// <summary>        
    /// 左宠物
    /// </summary>
    private int leftPetId;
    public int LeftPetId
    {
        get { return leftPetId; }
        set { leftPetId = value; }
    }

    /// <summary>        
    /// 右宠物
    /// </summary>
    private int rightPetId;
    public int RightPetId
    {
        get { return rightPetId; }
        set { rightPetId = value; }
    }

    /// <summary>       
    /// 超人Model
    /// </summary>
    private SuperManModel superManM;
    public SuperManModel SuperManM
    {
        get { return superManM; }
        set { superManM = value; }
    }

    /// <summary>        
    /// 战甲Model
    /// </summary>
    private ArmorModel armorM;
    public ArmorModel ArmorM
    {
        get { return armorM; }
        set { armorM = value; }
    }

    private SkillModel skillM;
    public SkillModel SkillM
    {
        get { return skillM; }
        set { skillM = value; }
    }

    /// <summary>        
    /// 左宠物Model
    /// </summary>
    private PetModel leftPetM;
    public PetModel LeftPetM
    {
        get { return leftPetM; }
        set { leftPetM = value; }
    }

    /// <summary>       
    /// 右宠物Model
    /// </summary>
    private PetModel rightPetM;
    public PetModel RightPetM
    {
        get { return rightPetM; }
        set { rightPetM = value; }
    }

    private float expLeft;
    public float ExpLeft
    {
        get { return expLeft; }
        set { expLeft = value; }
    }

    /// <summary>        
    /// 帮派id
    /// </summary>
    private int id;
    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    /// <summary>       
    /// 添加物品ID
    /// </summary>
    private int purchaseUnitId;
    public int PurchaseUnitId
    {
        get { return purchaseUnitId; }
        set { purchaseUnitId = value; }
    }

    /// <summary>        
    /// 价格
    /// </summary>
    private float price;
    public float Price
    {
        get { return price; }
        set { price = value; }
    }

    /// <summary>        
    /// vip购买
    /// </summary>
    private bool vipOnly;
    public bool VipOnly
    {
        get { return vipOnly; }
        set { vipOnly = value; }
    }

    /// <summary>
    /// Returns the same value as KXMaterial.DIAMOND_ID.
    /// </summary>
    public int UpgradeSkillUnit
    {
        get
        {
            return 10007;
        }
    }

    public float UpgradeSkillPrice
    {
        get
        {
            return GetPrice();
        }
    }

    /// <summary>
    /// The price steps with skill level: below 10 costs 5, 10–19 costs 8, 20–29 costs 12, 30–39
    /// costs 15, and 40 and up costs 20. For example, level 25 gives 12. skillM must be set,
    /// including when this is reached through UpgradeSkillPrice.
    /// </summary>
    private float GetPrice()
    {
        if (skillM.Level < 10)
        {
            return 5;
        }
        else if (skillM.Level < 20)
        {
            return 8;
        }
        else if (skillM.Level < 30)
        {
            return 12;
        }
        else if (skillM.Level < 40)
        {
            return 15;
        }
        return 20;
    }
    #endregion

    public string GetValue()
    {
        // Needs armorM to be set. The int cast truncates combat power toward zero, so 1234.9 shows
        // as 1234.
        return "机甲 : " + armorM.Level + "\n名字 : " + armorM.Name + "\n战力 : " + (int)CombatPower;
    }

    #region 设置等级

    public void SetSuperManLevel(int level)
    {
        if (superManM != null)
        {
        }
    }

    /// <summary>
    /// Writes the level to the model and then to the bombLevel column (Columns[1]); nothing happens
    /// when no skill model is set.
    /// </summary>
    public void SetSkillLevel(int level)
    {
        if (skillM != null)
        {
            skillM.Level = level;
            UpgradeDbValue(Columns[1], level.ToString());
        }
    }

    /// <summary>
    /// Writes the level to the model and then to the ArmorLevel column (Columns[2]); nothing
    /// happens when no armour model is set.
    /// </summary>
    public void SetArmorLevel(int level)
    {
        if (armorM != null)
        {
            armorM.Level = level;
            UpgradeDbValue(Columns[2], level.ToString());
        }
    }

    public void SetLeftPetLevel(int level)
    {
    }

    public void SetRightPetLevel(int level)
    {
    }

    public void UpgradeSuperManLevel()
    {
        if (superManM != null)
        {
        }
    }

    /// <summary>
    /// Increments by one and persists the resulting level, so each call adds one level and queues
    /// one update.
    /// </summary>
    public void UpgradeSkillLevel()
    {
        if (SkillM != null)
        {
            SkillM.Level++;
            UpgradeDbValue(Columns[1], SkillM.Level.ToString());
        }
    }

    /// <summary>
    /// Increments the armour level by one and persists it to Columns[2]; a null armour model skips
    /// both steps.
    /// </summary>
    public void UpgradeArmorLevel()
    {
        if (armorM != null)
        {
            armorM.Level++;
            UpgradeDbValue(Columns[2], armorM.Level.ToString());
        }
    }

    public void UpgradeLeftPetLevel()
    {
    }

    public void UpgradeRightPetLevel()
    {
    }
    #endregion

    public void UpdateExpLeft(float left)
    {
        // Stores the value and persists its string form to the ExpLeft column (Columns[5]).
        ExpLeft = left;
        UpgradeDbValue(Columns[5], ExpLeft.ToString());
    }

    #region 升级DB字段
    public void UpgradeDbValue(string col, string colvalue)
    {
        // Wraps the single column/value pair in one-element arrays so both overloads share one
        // update path.
        UpgradeDbValue(new string[] { col }, new string[] { colvalue });
    }

    public void UpgradeDbValue(string[] cols, string[] colsvalues)
    {
        // The update runs later on the main thread. cols and colsvalues are fixed when queued, but
        // id is read when the action runs, and the row updated is the one whose gangId
        // (Columns[0]) equals it.
        Game.Singleton.QueueOnMainThread(
            () =>
            {
                DbMgr.Singleton.DbAccess.UpdateInto(
                DbUtil.TABLE_PLAYER_PACKAGE_1,
                cols,
                colsvalues,
                Columns[0], id.ToString());
            }
        );
    }
    #endregion

    #region 计算
    public void Count()
    {
        // armorM and SkillM must be set. The current pet may be null, in which case
        // CountArmorValue applies no pet buff.
        PetModel pet = GameData.Singleton.CurrentPetModel;

        // This must run before the copies below, because they read the armour's freshly computed
        // finals.
        armorM.CountArmorValue(pet);
        finalAtk = armorM.FinalAtk;
        finalDef = armorM.FinalDef;
        finalHp = armorM.FinalHp;
        bombDamage = FormulaUtil.BombDamageFormula(finalAtk, armorM.Attribute.BombAtt, armorM.Attribute.BombUp, SkillM.Level);
        // Same formula at SkillM.Level + 1, kept in NextBombDamage.
        nextBombDamage = FormulaUtil.BombDamageFormula(finalAtk, armorM.Attribute.BombAtt, armorM.Attribute.BombUp, SkillM.Level + 1);

        combatPower = FormulaUtil.GangsterCombatPowerFormula(finalAtk, finalDef, finalHp, bombDamage);

        // Reports this armour level to the container after every recount.
        GameData.Singleton.GangContainer.UpdateGangMaxLevel(armorM.Level);
    }

    /// <summary>
    /// 我方机甲即将受到的伤害值
    /// </summary>
    /// <param name="enemyAtk">敌方攻击</param>
    /// <param name="recommendCombatPower">副本战力</param>
    /// <returns></returns>
    public float ArmorDamaged(float enemyAtk, float recommendCombatPower)
    {
        // Reads the cached CombatPower and FinalDef, so the result reflects the last Count rather
        // than the current levels.
        return FormulaUtil.GangsterDamagedFormula(enemyAtk, recommendCombatPower, CombatPower, armorM.Level, FinalDef);
    }

    /// <summary>
    /// 我方机甲基础攻击产生的伤害值
    /// </summary>
    /// <param name="dps"></param>
    /// <param name="enemyDef"></param>
    /// <param name="level"></param>
    /// <param name="r"></param>
    /// <returns></returns>
    public float Damage(float dps, float enemyDef, int level, float r)
    {
        return FormulaUtil.DamageFormula(dps, enemyDef, level, r, CombatPower);
    }

    /// <summary>
    /// 计算攻击加成
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public float AtkBuff(int level)
    {
        // Uses armorM.FinalAtk as CountArmorValue last set it, including any pet buff.
        return FormulaUtil.AtkBuff(armorM.FinalAtk, level);
    }
    #endregion

    #region 列数据获取
    public string[] GetColumnsValues()
    {
        // Values follow the Columns order, and each is wrapped in single quotes, so id 1001
        // becomes '1001'. SkillM must be set; a missing armour or pet writes level 1.
        string[] cv = new string[]{
        Id.ToString(),
        SkillM.Level.ToString(),
        armorM==null?"1":armorM.Level.ToString(),
        leftPetM==null?"1":leftPetM.Level.ToString(),
        rightPetM==null?"1":rightPetM.Level.ToString(),
        ExpLeft.ToString()
        };
        for (int i = 0; i < cv.Length; i++)
        {
            cv[i] = "'" + cv[i] + "'";
        }
        return cv;
    }
    #endregion

    #region 计算帮派属性值
    /// <summary>       
    /// 计算属性
    /// </summary>
    /// <returns></returns>
    public static Gang CountGangValue(ArmorModel am, SuperManModel smm, PetModel leftPm, PetModel rightPm, SkillModel sm)
    {
        // Static: computes stats for a combination of models without touching any existing gang,
        // and am, the pets and sm are null-checked here. Base values are recomputed first, then
        // CombatantUnit.CountValue combines the models for each stat.
        float FinalAtk = 0;
        float FinalDef = 0;
        float FinalHp = 0;
        float bombDamage = 0;
        if (am != null)
        {
            am.CountBaseValue();
        }
        if (leftPm != null)
        {
            leftPm.CountBaseValue();
        }
        if (rightPm != null)
        {
            rightPm.CountBaseValue();
        }
        FinalAtk = CombatantUnit.CountValue(am, smm, leftPm, rightPm, CombatantUnit.ATK);

        FinalDef = CombatantUnit.CountValue(am, smm, leftPm, rightPm, CombatantUnit.DEF);

        FinalHp = CombatantUnit.CountValue(am, smm, leftPm, rightPm, CombatantUnit.HP);

        // Here the bomb upgrade comes only from the pets, each adding BombUp times its level. For
        // example, a left pet with BombUp 0.5 at level 4 and no right pet gives 2.
        float bombUp = 0;

        if (smm != null)
        {
        }
        if (leftPm != null)
        {
            bombUp += leftPm.Attribute.BombUp * leftPm.Level;
        }
        if (rightPm != null)
        {
            bombUp += rightPm.Attribute.BombUp * rightPm.Level;
        }
        // With no skill model, the bomb formula uses skill level 1; with no armour, no bomb attack.
        bombDamage = FormulaUtil.BombDamageFormula(FinalAtk, am == null ? 0 : am.Attribute.BombAtt, bombUp, sm == null ? 1 : sm.Level);


        // Combat power folds in the bomb damage. The gang returned below carries only these five
        // stats, with its ids, models and flags left at their defaults.
        float combatPower = FormulaUtil.GangsterCombatPowerFormula(FinalAtk, FinalDef, FinalHp, bombDamage);

        // new Gang
        return new Gang()
        {
            finalAtk = FinalAtk,
            finalDef = FinalDef,
            finalHp = FinalHp,
            bombDamage = bombDamage,
            combatPower = combatPower
        };
    }
    #endregion

    #region IResolver 成员

    public IResolver onLoadCsvToObject(string[] values)
    {
        // Columns are read in this order: id, superman id, skill id, armour id, purchase unit id,
        // price, vip flag, left pet id, right pet id, availability flag. Only the skill model is
        // built here, named by GetSkillName; the armour, superman and pet models stay null.
        int i = 0;
        Gang gang = new Gang();

        gang.Id = int.Parse(values[i++]);
        gang.SuperManId = int.Parse(values[i++]);
        gang.SkillId = int.Parse(values[i++]);
        SkillModel skillModel = new SkillModel();
        skillModel.Id = gang.SkillId;
        skillModel.Name = GetSkillName(skillModel.Id);
        gang.SkillM = skillModel;


        gang.ArmorId = int.Parse(values[i++]);
        gang.PurchaseUnitId = int.Parse(values[i++]);
        gang.Price = float.Parse(values[i++]);
        gang.VipOnly = int.Parse(values[i++]) != 0 ? true : false;
        gang.leftPetId = int.Parse(values[i++]);
        gang.rightPetId = int.Parse(values[i++]);
        gang.IsAvailability = int.Parse(values[i++]) != 0 ? true : false;
        // Setting false never touches HaveArmorCount, so parsing rows leaves the container's count
        // unchanged.
        gang.IsBuy = false;
        return gang;
    }

    public string GetSkillName(int id)
    {
        // Ids 40001 to 40006 map to fixed names; any other id yields UNKNOW.
        switch (id)
        {
            case 40001:
                return "开心铁拳";
            case 40002:
                return "甜心泡泡";
            case 40003:
                return "粗心飞弹";
            case 40004:
                return "花心磁力";
            case 40005:
                return "小心分身";
            case 40006:
                return "伽罗之刃";
        }
        return "UNKNOW";
    }
    #endregion
}
