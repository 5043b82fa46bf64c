using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
/// <summary>
/// MD5 工具
/// </summary>
public class MD5Util
{
    public static string GetMD5HashFromFile(string fileName)
	{
	    try
	    {
	         // The stream is closed even if hashing throws, and the rethrow keeps the original
	         // exception as its inner exception.
	         byte[] retVal;
	         using (FileStream file = new FileStream(fileName, FileMode.Open))
	         {
	             MD5 md5 = new MD5CryptoServiceProvider();
	             retVal = md5.ComputeHash(file);
	         }
	 
	         StringBuilder sb = new StringBuilder();
	         for (int i = 0; i < retVal.Length; i++)
	         {
	             // "x2" gives lowercase two-digit hex, so the result is always 32 characters.
	             sb.Append(retVal[i].ToString("x2"));
	         }
	         return sb.ToString();
	     }
	     catch (Exception ex)
	     {
	         throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message, ex);
	     }
	}
}
