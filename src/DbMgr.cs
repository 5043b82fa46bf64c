/*
 * Opens the on-device SQLite store through one shared DbAccess and creates the player, package,
 * mission, battle result and boss tables. The singleton is built when the class is first used, so
 * the connection string is fixed then for the current platform.
 */
using UnityEngine;
using Mono.Data.Sqlite;
using LitJson;

/**
 * @brief 数据库操作类
 * 1.创建建表
 * */
public class DbMgr
{
	private string connString;
	private DbAccess mDbAccess;

	private static readonly DbMgr msSingleton = new DbMgr();
	
	private DbMgr(){
		connDb();
	}
	
	public static DbMgr Singleton{
		get { return msSingleton; }
	}

	private void connDb(){
		// The file sits in persistentDataPath under DB_NAME with no extension. Android and iOS
		// each get their own connection string form, and other platforms keep the data source
		// form.
		string path = Application.persistentDataPath + "/" + DbUtil.DB_NAME;
		connString = "data source=" + path;
		if(Application.platform == RuntimePlatform.Android){
			connString = "URI=file:" + path;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			connString = "Data Source="+path;
		}
		mDbAccess = new DbAccess(connString);
	}
	
	public DbAccess DbAccess{
		get{ return mDbAccess;}
	}


	/**
	 * @brief 创建数据表
	 * */
	public void CreateDB()
	{
		CreateTable(DbUtil.TABLE_PLAYER,PlayerInfo.Columns);
		CreateTable(DbUtil.TABLE_PLAYER_PACKAGE_1,Gang.Columns);
		CreateTable(DbUtil.TABLE_PLAYER_PACKAGE_2,PetModel.Columns);
		CreateTable(DbUtil.TABLE_PLAYER_PACKAGE_3,KXMaterial.Columns);
		CreateTable(DbUtil.TABLE_MISSION,MissionModel.Columns);
		CreateTable(DbUtil.TABLE_BATTLE_RESULT_EASY,StageResult.Columns);
		CreateTable(DbUtil.TABLE_BATTLE_RESULT_NORMAL,StageResult.Columns);
		CreateTable(DbUtil.TABLE_BATTLE_RESULT_HARD,StageResult.Columns);
		CreateTable(DbUtil.TABLE_BATTLE_BOSS,BossConfig.Columns);
	}

	/**
	 * @brief 默认数据类型为text
	 * */
	private void CreateTable(string tableName,string[] columns){
		// Each column name is paired by index with a type from GetTypeByColumns, so both arrays
		// have the same length.
		mDbAccess.CreateTable(tableName,columns,GetTypeByColumns(columns));
	}
	
	private string[] GetTypeByColumns(string[] columns){
		int len = columns.Length;
		string[] columnType = new string[len];
		for(int i = 0;i < len; i++){
			columnType[i] = "text";
		}
		return columnType;
	}
}
