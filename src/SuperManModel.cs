/*
 * Builds superman units from CSV rows. The constructor sets the unit type and creates the
 * Attribute that the parser's nested initializer then fills.
 */
using System;

/// <summary>
/// 超人模型.
/// </summary>
public class SuperManModel: CombatantUnit, IResolver {
    public SuperManModel() { 
		CombatantUnitType = global::CombatantUnitType.SUPERMAN;
		Attribute = new Attribute();
	}

	public void CountSuperManValue(ArmorModel am){
    }

	#region IResolver 成员
	
	public IResolver onLoadCsvToObject(string[] values) {
		int i = 0;
		// The nested Attribute = { } fills the constructor's Attribute rather than replacing it,
		// and cells are read left to right.
		return new SuperManModel () {
			Id=int.Parse(values[i++]),
			Name=values[i++],
			Attribute = {
				IntAtt=float.Parse(values[i++]),
				IntDef=float.Parse(values[i++]),
				IntHp=float.Parse(values[i++]),
				AttMult=float.Parse(values[i++]),
				DefMult=float.Parse(values[i++]),
				HpMult=float.Parse(values[i++]),
				BombUp=float.Parse(values[i++])

			},
			IsAvailability=int.Parse(values[i++])==0?false:true
		};
	}

	#endregion
}
