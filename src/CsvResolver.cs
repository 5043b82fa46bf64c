/*
 * Turns CSV text into a list of row objects, one for each non-blank line after the header, built
 * by an IResolver.
 */
using System.Collections;
using System;

public class CsvResolver{
	public static ArrayList Parser(IResolver resolver,string parserContent) 
	{
		if(resolver == null || StringUtil.IsNull(parserContent))
		{
			return null;
		}
		// Splits on carriage returns only, and input with fewer than two lines returns null.
		string[] strs = parserContent.Split('\r');
		if (strs != null) {
			int count = strs.Length;
			if(count > 1)
			{
				ArrayList arrayList = new ArrayList();
				for(int i=1;i < count;i++)
				{
					if(StringUtil.IsNull(strs[i])==false)
					{
						arrayList.Add(resolver.onLoadCsvToObject(strs[i].Split(',')));
					}
				}
				return arrayList;
			}
		} 
		return null;
	}
	
	public static String Build(){
		return String.Empty;
	}
}
