/*
 * Chooses the channel popup-config CSV or the default one, takes configs 14 and 15 from it, and
 * builds three fixed shop configs in code. Check gates popups 1-6 on a finished tutorial event and
 * an enabled config, then each CheckPopup tests the current lobby location and, for most, a
 * PlayerPrefs first-visit key.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 登录引导数据加载器
/// </summary>
public class PopConfigContainer : DataLoder
{
    public const string FIRST = "first";
    public bool Popup15Enable = false;

    public const string DEFAULT_CSV_NAME = "KXZJ_0_1.0.0.csv";

    public PopupConfig VipConfig;
    public ArrayList configList = new ArrayList();
    public PopupConfig MainVipConfig = new PopupConfig();
    public PopupConfig GodLikeConfig = new PopupConfig();
    public PopupConfig ExtremeConfig = new PopupConfig();
	
    public PopConfigContainer()
    {}
    public void Load()
    {
        if ( StringUtil.IsNull( Game.Singleton.CK_CID ) )
            Game.Singleton.CK_CID = "0";

        // The name is KXZJ_, the channel id, an underscore and the version name; offline play or a
        // name missing from the loaded CSVs falls back to DEFAULT_CSV_NAME.
        string csvName = "KXZJ_" + Game.Singleton.CK_CID + "_" + Game.Singleton.GetVersionName() + ".csv";
        if (!GameData.Singleton.IsNetWork || !CsvHelper.CsvMgr.GetInstance().CsvParserCollection.ContainsKey(csvName))
        {
            KXDebug.Log("渠道配置文件出错 :" + csvName + ",使用默认KXZJ_0_1.0.0.csv");
            csvName = DEFAULT_CSV_NAME;
        }
        configList = CsvHelper.CsvMgr.GetInstance().CsvParserCollection[csvName] as ArrayList;
        // GetPCById returns only enabled entries, so VipConfig is null when config 14 is absent or
        // disabled.
        VipConfig = GetPCById(14);
        PopupConfig pc15 = GetPCById(15);
        if (pc15 != null && pc15.Enabled)
        {
            Popup15Enable = true;
        }

        //主界面不打开商城
        MainVipConfig.IsNeedMatchOperator = false;
        MainVipConfig.Enabled = true;
        // Each fixed config gets one package id, 12, 11 and 13 in turn, appended to PackageList on
        // every Load call.
        MainVipConfig.PackageList.Add(12);
        MainVipConfig.PopSequence = 0;
        MainVipConfig.CloseStyle = 0;
        MainVipConfig.ClickRect = 3;
        MainVipConfig.IsFinger = false;

        //处决界面不打开商城
        GodLikeConfig.IsNeedMatchOperator = false;
        GodLikeConfig.Enabled = true;
        GodLikeConfig.PackageList.Add(11);
        GodLikeConfig.PopSequence = 0;
        GodLikeConfig.CloseStyle = 0;
        GodLikeConfig.ClickRect = 3;
        GodLikeConfig.IsFinger = false; 

        //极限弹战打开极限商城
        ExtremeConfig.IsNeedMatchOperator = false;
        ExtremeConfig.Enabled = true;

        ExtremeConfig.PackageList.Add(13);
        ExtremeConfig.PopSequence = 0;
        ExtremeConfig.CloseStyle = 0;
        ExtremeConfig.ClickRect = 3;
        ExtremeConfig.IsFinger = false;

    }
	
	//是否第一次进入各个界面 会影响弹出窗口
	private bool IsFirstIn(string lobbyId)
	{
		// True only on the first call made while the lobby is at lobbyId; after that the key FIRST
		// plus lobbyId exists in PlayerPrefs and later calls return false.
		if (Lobby.LocationName.Equals(lobbyId))
		{
			if (!PlayerPrefs.HasKey(FIRST + lobbyId))
			{
				PlayerPrefs.SetInt(FIRST + lobbyId, 1);
				return true;
			}
		}
		return false;
	}
	
	//是否需要打开第一次礼包界面
	public bool CheckPopup1()
	{
		return IsFirstIn((int)LocationID.CREATE_PLAYER_ID + "");
	}

    //是否需要打开第二次礼包界面
    public bool CheckPopup2()
	{
        // This check has no first-visit key, so it is true on every visit to the package shop.
        if (Lobby.LocationName.Equals((int)LocationStr.PACKAGE_SHOP_ID + ""))
        {
            return true;
        }
		return false;
	}

    
    //需要打开的vip礼包界面
    public bool CheckPopup3()
    {
        // VIP players never get this popup; for others it is a first-visit check.
        if (!PlayerInfo.Singleton.IsVip())
        {
            return IsFirstIn((int)LocationID.VIP_SHOP_ID + "");
        }
        return false;
    }

    //是否需要打开每日签到
    public bool CheckPopup4()
    {
        return IsFirstIn((int)LocationID.SIGN_ID + "");
    }

    //是否打开公告
    public bool CheckPopup5()
    {
        return IsFirstIn((int)LocationID.NOTICE_ID + "");
    }

    //是否打开宝石场
    public bool CheckPopup6()
    {
        return IsFirstIn((int)LocationID.DIAMOND_INFO_ID + "");
    }

    
    private bool CheckPopup10()
    {
        return !GameData.Singleton.BossModeEnabled;
    }
	
	//返回对应的引导类
	public PopupConfig GetPCById(int pid)
	{
        if (configList != null && configList.Count > 0)
        {
            // Disabled entries are skipped, so a later enabled entry with the same Id can still be
            // returned; null when none is found.
            foreach (PopupConfig pc in configList)
            {
                if (pc.Id == pid && pc.Enabled)
                {
                    return pc;
                }
            }
        }
		return null;
	}
	
	private bool isEnbale(int pid)
	{
		if (GetPCById(pid) != null)
		{
			return true;
		}
		return false;
	}
	
	private bool Check(int pid)
	{
        // Popups are considered only once the SHOW_VIP_POPUP tutorial event is finished and the
        // config is enabled; ids other than 1-6 give false.
        if (KXTutorial.Singleton.IsEventFinished((int)EventID.SHOW_VIP_POPUP, true))
		{
			if (configList != null && isEnbale(pid))
			{
				switch (pid)
				{
					case 1: 
                        return CheckPopup1();

					case 2: 
                        return CheckPopup2();

					case 3:
                        return CheckPopup3();

					case 4:
                        return CheckPopup4();

					case 5:
                        return CheckPopup5();

					case 6:
						return CheckPopup6();
					default: return false;
				}
			}
		}
		return false;
	}
	
	
}
