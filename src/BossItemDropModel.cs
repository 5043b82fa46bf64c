/*
 * Parses a CSV row into one drop entry: item id and quantity from the first two fields as
 * integers, and weight from the third as a double.
 */
using System;
using CsvHelper;

public class BossItemDropModel : IResolver
{
    public int itemID;
    public int qty;
    public double weight;

    public IResolver onLoadCsvToObject(string[] values)
    {
        BossItemDropModel p = new BossItemDropModel
        {
            itemID = Int32.Parse(values[0]),
            qty = Int32.Parse(values[1]),
            weight = Double.Parse(values[2])
        };
        return p;
    }
}
