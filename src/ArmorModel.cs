/*
 * Describes one armour unit loaded from a config row and derives its stats by level.
 * onLoadCsvToObject acts as a factory: it parses a row into a fresh ArmorModel and leaves the
 * receiving instance untouched. CountArmorValue then fills final, next-level and max-level attack,
 * defence and hp through FormulaUtil, and may scale the current and next-level values by the
 * current pet's skill buff.
 */
using System;

// 机甲配置表读取数据实体
public class ArmorModel : CombatantUnit, IResolver
{
    public ArmorModel()
    {
        // Fixes the unit type and gives every instance its own Attribute, which the CSV parser
        // writes and the stat formulas read without a null check.
        CombatantUnitType = CombatantUnitType.ARMOR;
        Attribute = new Attribute();
    }

    #region IResolver 成员

    public IResolver onLoadCsvToObject(string[] values)
    {
        // Cells are read strictly in order through the running index i: id, name, twenty attribute
        // values, then the availability flag, 23 columns in all. A short row throws on indexing
        // and a non-numeric cell throws from Parse.
        int i = 0;
        ArmorModel am = new ArmorModel();

        am.Id = int.Parse(values[i++]);
        am.Name = values[i++];
        am.Attribute.IntAtt = float.Parse(values[i++]);
        am.Attribute.AttUp = float.Parse(values[i++]);
        am.Attribute.AttTimes = float.Parse(values[i++]);
        am.Attribute.IntDef = float.Parse(values[i++]);
        am.Attribute.DefUp = float.Parse(values[i++]);
        am.Attribute.DefTimes = float.Parse(values[i++]);
        am.Attribute.IntHp = float.Parse(values[i++]);
        am.Attribute.HpUp = float.Parse(values[i++]);
        am.Attribute.HpTimes = float.Parse(values[i++]);
        am.Attribute.CrazyTime = float.Parse(values[i++]);
        am.Attribute.AttSpeed = float.Parse(values[i++]);
        am.Attribute.MoveSpeed = float.Parse(values[i++]);
        am.Attribute.AttRange = float.Parse(values[i++]);
        am.Attribute.AttType = int.Parse(values[i++]);
        am.Attribute.BombType = int.Parse(values[i++]);
        am.Attribute.BombAtt = float.Parse(values[i++]);
        am.Attribute.AttMult = float.Parse(values[i++]);
        am.Attribute.DefMult = float.Parse(values[i++]);
        am.Attribute.HpMult = float.Parse(values[i++]);
        am.Attribute.BombUp = float.Parse(values[i++]);
        // Any non-zero integer counts as available, so 2 is treated the same as 1.
        am.IsAvailability = int.Parse(values[i++]) != 0 ? true : false;
        return am;
    }

    #endregion
    //计算机甲基础数值
    public void CountArmorValue(PetModel pet)
    {
        FinalAtk = FormulaUtil.FinalValueFormula(this.Attribute.IntAtt, this.Attribute.AttUp, Level, this.Attribute.AttTimes);
        FinalDef = FormulaUtil.FinalValueFormula(this.Attribute.IntDef, this.Attribute.DefUp, Level, this.Attribute.DefTimes);
        FinalHp = FormulaUtil.FinalValueFormula(this.Attribute.IntHp, this.Attribute.HpUp, Level, this.Attribute.HpTimes);
        // The same formula is applied at Level + 1 and at MaxLevel; nothing here clamps Level + 1
        // to MaxLevel.
        NextFinalAtk = FormulaUtil.FinalValueFormula(this.Attribute.IntAtt, this.Attribute.AttUp, Level + 1, this.Attribute.AttTimes);
        NextFinalDef = FormulaUtil.FinalValueFormula(this.Attribute.IntDef, this.Attribute.DefUp, Level + 1, this.Attribute.DefTimes);
        NextFinalHp = FormulaUtil.FinalValueFormula(this.Attribute.IntHp, this.Attribute.HpUp, Level + 1, this.Attribute.HpTimes);
        MaxFinalAtk = FormulaUtil.FinalValueFormula(this.Attribute.IntAtt, this.Attribute.AttUp, MaxLevel, this.Attribute.AttTimes);
        MaxFinalDef = FormulaUtil.FinalValueFormula(this.Attribute.IntDef, this.Attribute.DefUp, MaxLevel, this.Attribute.DefTimes);
        MaxFinalHp = FormulaUtil.FinalValueFormula(this.Attribute.IntHp, this.Attribute.HpUp, MaxLevel, this.Attribute.HpTimes);

        if (pet != null)
        {
            // Only pet ids 72002 and 72003 change anything: the first multiplies current and next
            // attack by 1 + buff, and the second does the same for defence. For example, atk 200
            // with buff 0.1 gives 220. Max values are never buffed, and a null pet leaves every
            // value unbuffed.
            if (pet.Id == 72002)
            {
                FinalAtk *= (1 + pet.GetSkillBuffValue());
                NextFinalAtk *= (1 + pet.GetSkillBuffValue());
            }
            else if (pet.Id == 72003)
            {
                FinalDef *= (1 + pet.GetSkillBuffValue());
                NextFinalDef *= (1 + pet.GetSkillBuffValue());
            }
        }
    }
}
