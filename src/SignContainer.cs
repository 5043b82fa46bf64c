/*
 * Exposes the Sign.csv rows as SignList, fetched on the first Load call; later calls keep the same
 * list.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 每日签到数据加载器
/// </summary>
public class SignContainer : DataLoder
{
	
    private ArrayList signList;
    public SignContainer()
	{}
	
    public ArrayList SignList
	{
		get	{ return signList; }
	}
	
    public void Load()
    {
        if (signList == null)
        {
			signList = ( ArrayList ) CsvHelper.CsvMgr.GetInstance().CsvParserCollection["Sign.csv"];
        }
    }
}
