/*
 * Abstract base for fighting units that stores identity, level and an attribute set, and derives
 * per-level base values and multipliers from that set. CountBaseValue fills the base values and
 * multipliers. The final, next-level and maximum values are only stored here, so callers must set
 * them. Clone creates the subclass instance that matches CombatantUnitType and copies the identity
 * fields, not the computed values.
 */
using System;
using UnityEngine;

public abstract class CombatantUnit
{

	// 攻击
	public const int ATK = 0;
	// 防御
	public const int DEF = 1;
	// 生命
	public const int HP = 2;

	private int id;

	private String name;

	private int level = 1;

	/// <summary>
	/// The Level setter in this class does not consult this value.
	/// </summary>
	public int MaxLevel = 45;

	private Attribute attribute;

	private CombatantUnitType combatantUnitType;

	/**
	 * 最终值
	 */
	private float finalAtk;
	private float finalDef;
	private float finalHp;

	/// <summary>
	/// 下一等级战力值
	/// </summary>
	private float nextFinalAtk;
	private float nextFinalDef;
	private float nextFinalHp;

	/**
	 * 增量乘数
	 */
	private float finalAtkMult;
	private float finalDefMult;
	private float finalHpMult;

	/**
	 * 战力值
	 */
	private float baseAtk;
	private float baseDef;
	private float baseHp;

    /// <summary>
    /// 是否可以使用
    /// </summary>
	private bool isAvailability = false;



	protected CombatantUnit()
	{
	}

	public int Id {
		get {
			return id;
		}

		set {
			id = value;
		}
	}

	public String Name {
		get {
			return name;
		}

		set {
			name = value;
		}
	}

	public int Level {
		get {
			return level;
		}

		set {
			level = value;
		}
	}

	public Attribute Attribute {
		get {
			return attribute;
		}

		set {
			attribute = value;
		}
	}

	public CombatantUnitType CombatantUnitType {
		get {
			return combatantUnitType;
		}

		set {
			combatantUnitType = value;
		}
	}

	public float FinalAtk {
		get {
			return finalAtk;
		}

		set {
			finalAtk = value;
		}
	}

	public float FinalDef {
		get {
			return finalDef;
		}

		set {
			finalDef = value;
		}
	}

	public float FinalHp {
		get {
			return finalHp;
		}

		set {
			finalHp = value;
		}
	}

	public float NextFinalAtk {
		get {
			return nextFinalAtk;
		}

		set {
			nextFinalAtk = value;
		}
	}

	public float NextFinalDef {
		get {
			return nextFinalDef;
		}

		set {
			nextFinalDef = value;
		}
	}

	public float NextFinalHp {
		get {
			return nextFinalHp;
		}

		set {
			nextFinalHp = value;
		}
	}

    public float MaxFinalAtk { get; set; }

    public float MaxFinalDef { get; set; }

    public float MaxFinalHp { get; set; }

	/// <summary>
	/// The three multipliers have no setter; only CountBaseValue assigns them.
	/// </summary>
	public float FinalAtkMult {
		get {
			return finalAtkMult;
		}

	}

	public float FinalDefMult {
		get {
			return finalDefMult;
		}

	}

	public float FinalHpMult {
		get {
			return finalHpMult;
		}

	}
		
	public float BaseAtk {
		get {
			return baseAtk;
		}
		set {
			baseAtk = value;
		}
	}

	public float BaseDef {
		get {
			return baseDef;
		}
		set {
			baseDef = value;
		}
	}

	public float BaseHp {
		get {
			return baseHp;
		}
		set {
			baseHp = value;
		}
	}

	public bool IsAvailability {
		get {
			return isAvailability;
		}

		set {
			isAvailability = value;
		}
	}
		


	/// <summary>
	/// Reads the fields directly, so results are stale until CountBaseValue has run after a change
	/// to Level or Attribute.
	/// </summary>
	public float GetValueFromType(int type)
	{
		if (type == ATK)
		{
			return baseAtk;
		}
		else if (type == DEF)
		{
			return baseDef;
		}
		else
		{
			return baseHp;
		}
	}



	public float GetMultValueFromType(int type)
	{
		if (type == ATK)
		{
			return finalAtkMult;
		}
		else if (type == DEF)
		{
			return finalDefMult;
		}
		else
		{
			return finalHpMult;
		}
	}

	/// <summary>
	/// Must run after Level and Attribute are set. Multipliers scale linearly with level: an
	/// AttMult of 0.5 at level 4 gives finalAtkMult 2.
	/// </summary>
	public void CountBaseValue()
	{
		baseAtk = FormulaUtil.BaseValueFormula(attribute.IntAtt, attribute.AttUp, level);
		baseDef = FormulaUtil.BaseValueFormula(attribute.IntDef, attribute.DefUp, level);
		baseHp = FormulaUtil.BaseValueFormula(attribute.IntHp, attribute.HpUp, level);

		finalAtkMult = attribute.AttMult * level;
		finalDefMult = attribute.DefMult * level;
		finalHpMult = attribute.HpMult * level;
	}

    /// <summary>
    /// Always returns 0; neither the four units nor the type are read.
    /// </summary>
    public static float CountValue(CombatantUnit am, CombatantUnit smm, CombatantUnit leftPm, CombatantUnit rightPm, int type)
    {
        return 0;
    }

    /// <summary>
    /// Returns null when CombatantUnitType is not SUPERMAN, ARMOR or PET. The clone receives the
    /// same Attribute but starts with zero base, final and multiplier values, so call
    /// CountBaseValue on it before reading those.
    /// </summary>
    public CombatantUnit Clone()
    {
        CombatantUnit newCombatantUnit = null;
        if (this.combatantUnitType == CombatantUnitType.SUPERMAN)
        {
            newCombatantUnit = new SuperManModel();
        }
        else if (this.combatantUnitType == CombatantUnitType.ARMOR)
        {
            newCombatantUnit = new ArmorModel();
        }
        else if (this.combatantUnitType == CombatantUnitType.PET)
        {
            newCombatantUnit = new PetModel();
        }
        if (newCombatantUnit != null)
        {
            newCombatantUnit.CombatantUnitType = this.CombatantUnitType;
            newCombatantUnit.Id = this.Id;
            newCombatantUnit.Name = this.Name;
            newCombatantUnit.Level = this.Level;
            newCombatantUnit.Attribute = this.Attribute;
            newCombatantUnit.IsAvailability = this.IsAvailability;
        }
        return newCombatantUnit;
    }
}
