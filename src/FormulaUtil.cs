using System;

public class FormulaUtil
{
    #region 属性值
    /// <summary>
    /// 计算升级后的基础属性
    /// </summary>
    /// <param name="initValue">初始属性</param>
    /// <param name="multValue">属性系数</param>
    /// <param name="level">等级</param>
    public static float BaseValueFormula(float initValue,float multValue,int level)
    {
        // Example: 100 + 5 * 20 / 100 gives 101.
        return initValue + level * multValue/100;
    }
    /// <summary>
    /// 计算最终值
    /// </summary>
    /// <param name="initValue">初始属性</param>
    /// <param name="upValue">升级系数</param>
    /// <param name="level">等级</param>
    /// <param name="attTimes">成长系数</param>
    public static float FinalValueFormula(float initValue, float upValue, int level, float attTimes)
    {
        // Example: init 100, up 200, level 4, attTimes 50 gives 100 + 200 * 2 / 100 = 104.
        return (float)(initValue + (upValue * Math.Pow(level, attTimes / 100)) / 100);
    }
    /// <summary>
    /// 强化后攻击力数值=战机原始攻击力值*(强化倍数+100%)
    /// </summary>
    public static float AtkValueFormula(float value, float mult)
    {
        // mult is a percentage bonus, e.g. 100 with mult 50 gives 150.
        return value * (mult + 100) / 100;
    }
    /// <summary>
    /// 强化后防御力数值=战机原始防御力值*(强化倍数+100%)
    /// </summary>
    public static float DefValueFormula(float value, float mult)
    {
        return value * (mult + 100) / 100;
    }
    /// <summary>
    /// 强化后生命值数值=战机原始生命值*(强化倍数+100%)
    /// </summary>
    public static float HpValueFormula(float value, float mult)
    {
        return value * (mult + 100) / 100;
    }
    /// <summary>
    /// 炸弹伤害
    /// </summary>
    /// <returns>The damage formula.</returns>
    /// <param name="atk">攻击力.</param>
    /// <param name="bombAtt">炸弹倍数</param>
    /// <param name="bombUp">炸弹提升系数</param>
    /// <param name="bomboLevel">炸弹等级</param>
    public static float BombDamageFormula (float atk,float bombAtt,float bombUp,float bomboLevel)
    {
		return atk * bombAtt + bombUp * bomboLevel;
    }

	/// <summary>
	/// Overload chosen when the last argument is an int; the float overload multiplies the same
	/// terms in different order.
	/// </summary>
	public static float BombDamageFormula (float atk,float bombAtt,float extraBombMult,int bombLevel)
	{
		return atk * bombAtt + bombLevel * extraBombMult;
	}
    /// <summary>
    /// 计算伤害减免系数
    /// </summary>
    /// <returns>The dec formula.</returns>
    /// <param name="level">等级.</param>
    /// <param name="finalDef">最终防御值</param>
    public static float DamageDecMultFormula (float finalDef,int level)
    {
        // Ratio stays below 1 for positive defense; def 100 at level 10 gives 100 / 300, about
        // 0.33.
        return finalDef/(level * 12 + finalDef + 80);
    }
    /// <summary>
    /// 计算进入战士战场时的战力值
    /// </summary>
    /// <returns>The combat power formula.</returns>
    public static float GangsterCombatPowerFormula (float finalAtk,float finalDef,float finalHp,float bombDamage)
    {
		return (finalAtk * 200 + finalDef * 100 + finalHp * 39 + bombDamage * 2) / 100;
    }
    /// <summary>
    /// 战士被敌机攻击时才结算减伤的计算方式
    /// </summary>
    /// <returns>The damaged formula.</returns>
    /// <param name="enemyAtk">敌方攻击力值</param>
    /// <param name="recommendCombatPower">战士大冲关推荐的防空组合的战力</param>
    /// <param name="combatPower">当前战士的战力总和</param>
    public static float GangsterDamagedFormula (float enemyAtk,float recommendCombatPower,float combatPower,int level,float finalDef)
    {
        float damageDecMult = DamageDecMultFormula(finalDef,level);
		// Damage grows as the recommended power exceeds the player's; combatPower of zero divides
		// by zero.
		double value = enemyAtk * (1f - damageDecMult) * Math.Pow(recommendCombatPower / combatPower, 2.17);
        return (float)value;
    }
    /// <summary>
    /// 战士战斗结束结算的公式
    /// </summary>
    /// <returns>The damaged formula.</returns>
    /// <param name="armorAtk">战场所有战机的攻击</param>
    /// <param name="enemyDef">敌机防御力</param>
    /// <param name="level">等级</param>
    /// <param name="recommendCombatPower">推荐战力</param>
    /// <param name="combatPower">己方战力</param>
    public static float DamageFormula(float armorAtk,float enemyDef,int level,float recommendCombatPower,float combatPower){
        // The power ratio is inverted compared with GangsterDamagedFormula, so higher own power
        // raises damage dealt.
        return (float)(armorAtk * (1 - DamageDecMultFormula(enemyDef,level)) * Math.Pow(combatPower / recommendCombatPower, 2.17));
    }

    /// <summary>
    /// 攻击增益buff计算.
    /// </summary>
    /// <returns>The buff atk.</returns>
    /// <param name="atk">攻击力.</param>
    /// <param name="level">等级.</param>
    public static float AtkBuff(float atk, int level){
		// Levels outside 1 to 3 leave the attack unchanged.
		if (level < 1 || level > 3) {
			return atk;
		}
		if (level == 3) {
			// Level 3 gets an extra 0.5, giving a multiplier of 2.5 instead of 2.0 after level 2's
			// 2.0.
			return atk * (1 + 0.5f*level + 0.5f);
		}
		return atk * (1 + 0.5f * level);
    }
	/// <summary>
	/// Multiplies by 1.5 once per level, e.g. level 2 gives 2.25 times; level 0 or less never
	/// reaches zero and recurses without end.
	/// </summary>
	private static float CountBuffAtk(float atk,int level){
		float after = atk * 150/100;
		level--;
		if (level == 0) {
			return after;
		}
		return CountBuffAtk (after, level);
	}
    #endregion
}
