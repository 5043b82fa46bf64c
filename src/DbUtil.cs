/*
 * Holds the database name, database version and table names that DbMgr uses to open the local
 * store and create its tables.
 */
using Mono.Data.Sqlite;

/**
* @brief 数据库常量
* */
public struct DbUtil{
	public static readonly int DB_VERSION = 1;//数据库版本号
	public static readonly string DB_NAME = "kxzj";//数据库名称
	public static readonly string TABLE_PLAYER = "player";//玩家表
	public static readonly string TABLE_PLAYER_PACKAGE_1 = "gang_package";//剑背包
	public static readonly string TABLE_PLAYER_PACKAGE_2 = "pet_package";//兽背包
	public static readonly string TABLE_PLAYER_PACKAGE_3 = "material_package";//道具表
	public static readonly string TABLE_MISSION = "mission_detail";//任务表
	/// <summary>
	/// The three difficulty tables share the StageResult column set in DbMgr.CreateDB.
	/// </summary>
	public static readonly string TABLE_BATTLE_RESULT_EASY = "battle_result_easy";	//冒险成绩表
	public static readonly string TABLE_BATTLE_RESULT_NORMAL = "battle_result_normal"; //冒险成绩表
	public static readonly string TABLE_BATTLE_RESULT_HARD = "battle_result_hard";	//冒险成绩表
	public static readonly string TABLE_BATTLE_BOSS = "battle_boss";		//boss挑战表
}
