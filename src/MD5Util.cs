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
	         // The stream is not closed if hashing throws, and the rethrow keeps only the message
	         // text.
	         FileStream file = new FileStream(fileName, FileMode.Open);
	         MD5 md5 = new MD5CryptoServiceProvider();
	         byte[] retVal = md5.ComputeHash(file);
	         file.Close();
	 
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
	         throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
	     }
	}
}
