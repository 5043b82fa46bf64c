/*
 * Row type for armour level data: onLoadCsvToObject turns one CSV row into a new instance and
 * leaves the instance it is called on unchanged.
 */
using UnityEngine;

public class ArmorUpgRequirement : IResolver {

    #region ArmorUpgRequirement fields

    #region ArmorLv field
		
    public int ArmorLv { get; set; }
		
    #endregion ArmorLv field

    #region ExpRequired field
		
    public float ExpRequired { get; set; }
		
    #endregion ExpRequired field

    #endregion ArmorUpgRequirement fields

    #region IResolver Members

    public IResolver onLoadCsvToObject(string[] values)
    {
        // Columns are read in order, level from values[0] and experience from values[1]; a short
        // row throws IndexOutOfRangeException and unparsable text throws FormatException.
        int index = 0;
        return new ArmorUpgRequirement
        {
            ArmorLv = int.Parse(values[index++]),
            ExpRequired = float.Parse(values[index++])
        };
    }

    #endregion IResolver Members
}
