/*
 * Saves text or bytes to a file and reads a text file back, with thin wrappers over File delete,
 * exists and copy. The save methods join path and filename directly. Loading and delete put "/"
 * between them, so a save path needs its own trailing separator to name the same file.
 */
using System.IO;

/// <summary>
/// 文件读取工具
/// </summary>
public class FileUtils
{

	/// <summary>
	/// 保存输入数据为文件
	/// </summary>
	/// <param name="filename">文件名</param>
	/// <param name="path">保存路径</param>
	/// <param name="text">需要保存的文字信息</param>
	/// <returns>保存成功返回true ， 否则返回false</returns>
	public static bool saveFileToLocal(string filename, string path, string text)
	{
		byte[] array = System.Text.Encoding.UTF8.GetBytes(text);
		// The text is encoded as UTF-8 with no byte-order mark, and every encoded byte is written.
		return saveFileToLocal(filename, path, array, array.Length);
	}
	
	/// <summary>
	/// 保存输入数据为文件
	/// </summary>
	/// <param name="filename">文件名</param>
	/// <param name="path">保存路径</param>
	/// <param name="array">二进制文件流</param>
	/// <param name="count">文件大小</param>
	/// <returns>保存成功返回true ， 否则返回false</returns>
	public static bool saveFileToLocal(string filename, string path, byte[] array, int count){	
		string filePath = path + filename;
        if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
		using (FileStream fs = File.Create(filePath))
		{
			// Only the first count bytes of array are written.
			fs.Write(array, 0, count);
			fs.Flush();
		}
		// Any IO error comes out as an exception, so the method returns true whenever it returns.
		return true;
	}

	/**
     * 从路径path中读取固定文字名filename的资源
     * 
     * @param filename	固定文件名
     * @param path		路径
     * @return	该文件记录的字符串
     */
	public static string loadFileFromLocal(string filename, string path){
		string filePath = path + "/" + filename;
		if (!File.Exists(filePath))
		{
			return null;
		}
		StreamReader sr  = File.OpenText(filePath);
        string str = string.Empty;
        string result = string.Empty;
        while ((str = sr.ReadLine()) != null)
        {
			// Each line gets "\r" appended, so "\n" and "\r\n" endings both become "\r" and the
			// text always ends with one. A missing file gives null instead.
			result += str + "\r";
		}
		sr.Close();
		sr.Dispose();
		return result;
	}
    
	public static void delete(string filename, string path)
	{
        File.Delete(path  + "/" + filename);
	}

	public static bool exists(string path)
	{
		return File.Exists(path);
    }

	public static void  copy (string source,string dest,bool overWrite){
		File.Copy (source, dest, overWrite);
	}
}
