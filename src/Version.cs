/*
 * Parses one row of the version list into a new Version record holding the code, name, file name,
 * MD5 and update flag.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// version 的总结类
/// </summary>
public class Version : IResolver
{
	/// <summary>
	/// 版本码 
	/// </summary>
	public int versionCode;

	/// <summary>
	/// 版本名
	/// </summary>
	public string versionName;	
	
	/// <summary>
	/// file名
	/// </summary>
	public string fileName;
	
	/// <summary>
	/// md5
	/// </summary>
	public string md5;
	
	/// <summary>
	/// 是否需要跟新
	/// </summary>
	public int needUpdate;
	
	public Dictionary<string, object> files = new Dictionary<string, object>();

    /// <summary>
    /// The row needs at least five columns. Blank number columns stay 0, blank text columns become
    /// null, and a non-numeric number makes int.Parse throw.
    /// </summary>
    public IResolver onLoadCsvToObject(string[] values)
	{
		Version v = new Version();
		if (!StringUtil.IsNull(values[0]))
		  	v.versionCode = int.Parse(values[0]);
		v.versionName = checkValue(values[1]);
		v.fileName = checkValue(values[2]);
		v.md5 = checkValue(values[3]);
		if (!StringUtil.IsNull(values[4]))
			v.needUpdate = int.Parse(values[4]);
		return v;
	}

	private string checkValue(string value) {
		return StringUtil.IsNull(value) ? null : value;
	}
}
