/*
 * Checks downloaded CSV tables against a version list and keeps their parsed rows. ParserVersion
 * turns the version list into a root Version whose files map holds each listed name with its MD5
 * and update flag. The caller must assign that result to CurrentVersion before calling Parser,
 * because the checksum lookups read currentVersion. Parser saves, hashes, verifies and parses each
 * table, and checkAllCsvLoadComplete checks the flags it leaves.
 */
namespace CsvHelper
{
	using System;
	using Version = global::Version;
	using System.Collections;
	using System.Collections.Generic;
	public class CsvMgr
	{
		private int fileCount;
		private Version currentVersion;
		private ArrayList csvFileArrayList;
		private string local_base_path = Csv.LOCAL_BASE_PATH;
		private Dictionary<string, object> csvParserCollection;
		/// <summary>
		/// Created lazily by GetInstance without locking, and every caller shares this instance and
		/// its collections.
		/// </summary>
		private static CsvMgr instance = null;
		private CsvMgr()
		{
			csvFileArrayList = new ArrayList();
			csvParserCollection = new Dictionary<string, object>();
		}
		public static CsvMgr GetInstance()
		{
			if (instance == null) {
				instance = new CsvMgr();
			}
			return instance;
		}
		public int FileCount {
			get { return fileCount;}
			set {fileCount = value;}
		}
		public Version CurrentVersion {
			get { return currentVersion;}
			set {currentVersion = value;}
		}
		public ArrayList CsvFileArrayList{
			get{
				return csvFileArrayList;
			}
		}
		public Dictionary<string, object> CsvParserCollection {
			get {return csvParserCollection;}
			set {csvParserCollection = value;}
		}
		public Version ParserVersion(string text)
		{
			// The header line is skipped, so arrayList[0] is the first data row; it becomes the
			// root and collects entries for every row, itself included. A text with no data row
			// cannot be parsed and gives null.
			ArrayList arrayList = CsvResolver.Parser(new Version(), text);
			if (arrayList != null && arrayList.Count > 0) {
				fileCount = 0;
				Version root = arrayList[0] as Version;
				foreach(Version version in arrayList){
					// Rows that lack a file name or MD5 are left out of files and fileCount.
					if(!StringUtil.IsNull(version.fileName) && !StringUtil.IsNull(version.md5))
					{
						Dictionary<string ,object> m = new Dictionary<string, object>();
						m.Add("fileName", version.fileName);
						m.Add("md5", version.md5);
						m.Add("intNeedUpdate", version.needUpdate);
						root.files.Add(version.fileName, m);
						fileCount ++;
					}
				}
				return root;
			} else {
				return null;
			}
		}
		public bool Parser(Csv csv,string content)
		{
			// A CsvActionType of 0 skips the write, so the hash below is taken from the file
			// already on disk while content is still what gets parsed.
			if(csv.CsvActionType != 0)
			{
				FileUtils.saveFileToLocal(csv.CsvName,local_base_path,content);
			}
			string fileMD5 = MD5Util.GetMD5HashFromFile(local_base_path + csv.CsvName);
			string destMD5 = GetMd5HashFromCsv(csv.CsvName);
			if (StringUtil.IsNull(destMD5) == false && StringUtil.IsNull(fileMD5) == false) {
				// Case is ignored, so an upper-case listed hash matches a lower-case computed one.
				if (fileMD5.ToUpper().Equals(destMD5.ToUpper())) {
					csv.IsMD5check = true;
					if(csv.getResolver() != null)
					{
						ArrayList arrayList = CsvResolver.Parser(csv.getResolver(),content);
						if(arrayList != null)
						{
							csv.IsComplete = true;
							// Dictionary.Add throws if the same table name is stored twice.
							csvParserCollection.Add(csv.CsvName, arrayList);
						}else{
							csv.IsComplete = false;
							KXDebug.LogError(new object[]{"解析失败 :"+csv.CsvName});
						}
					}
					else
					{
						// Without a resolver the table counts as complete, but nothing is stored
						// for it.
						csv.IsComplete = true;
						KXDebug.Log(new object[]{"服务器有新的类型csv,但是客户端没有更新 : " + csv.CsvName});

					}
				}else{
					csv.IsComplete = false;
					csv.IsMD5check = false;
					KXDebug.Log(new object[]{"md5不匹配 : " + csv.CsvName});
				}
			}else{
				csv.IsComplete = false;
				csv.IsMD5check = false;
				KXDebug.Log(new object[]{"md5为空 : " + csv.CsvName});
			}
			// Every failed check deletes the saved file.
			if (csv.IsComplete == false) {
				FileUtils.delete(csv.CsvName,local_base_path);
			}
			return csv.IsComplete;
		}
		private string GetMd5HashFromCsv(string csvName)
		{
			if (currentVersion.files.ContainsKey(csvName)) {
				Dictionary<string,object> m = (Dictionary<string, object>)currentVersion.files[csvName];
				return (string)m["md5"];
			}
			// A name missing from the version list gives null, and Parser treats that as a failed
			// check.
			return null;
		}

		public bool checkAllCsvLoadComplete()
		{
			// An empty list yields true.
			bool result = true;
			foreach(Csv csv in csvFileArrayList)
			{
				if(csv.IsComplete == false)
				{
					result = false;
					break;
				}
			}
			return result;
		}

	}
}
