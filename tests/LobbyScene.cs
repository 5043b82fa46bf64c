using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds scene Lobby as the scene file would hold it: UI Root with its camera, the main camera,
/// the backdrop scroller, the Lobby state with its panels, and the UI prefabs the panels build by
/// name (registered under Prefabs/UI). Every inspector field of a panel, item or dialog child that
/// names a widget or object gets a child object of that type, and the children the scripts look up
/// by name are added too. Game then picks up the Lobby state on the first frame.
/// </summary>
public class LobbyScene
{
	public Lobby Lobby;
	public GameObject UIRoot;

	/// <summary>
	/// Children the scripts find by name, by the name of the field that holds their parent.
	/// </summary>
	static readonly Dictionary<string, object[]> Named = new Dictionary<string, object[]>
	{
		{ "Purchase", new object[] { "Unit", typeof(UISprite), "PriceText", typeof(UILabel), "RMB", typeof(UISprite) } },
		{ "Stamina", new object[] { "Num", typeof(UILabel) } },
		{ "Coin", new object[] { "Num", typeof(UILabel) } },
		{ "Diamond", new object[] { "Num", typeof(UILabel) } },
		{ "MainGO", new object[] { "Notification", typeof(UISprite), "Select", typeof(UISprite) } },
		{ "DailyGO", new object[] { "Notification", typeof(UISprite), "Select", typeof(UISprite), "", typeof(UIToggle) } },
		{ "AchieveGO", new object[] { "Notification", typeof(UISprite), "Select", typeof(UISprite) } },
		{ "EventGO", new object[] { "Notification", typeof(UISprite), "Select", typeof(UISprite), "", typeof(UIToggle) } },
		{ "mScrollArrow", new object[] { "Top", null, "Bottom", null } },
		{ "mStep2", new object[] { "TreasureBoxAnim", typeof(SkeletonAnimation) } },
		{ "mStep3", new object[] { "Btns", null, "One", null, "Ten", null } },
		{ "BattleFailInfo", new object[] { "UpgradeArmor", null, "UpgradePet", null } },
		{ "ScrollViewUtil", new object[] { "", typeof(UIDragScrollView) } },
		{ "ToastGo", new object[] { "", typeof(Toast) } },
	};

	static readonly string[] ItemPrefabs =
	{
		KXItemUIStruct.PREFAB_UI_ITEM_SIGN, KXItemUIStruct.PREFAB_UI_ITEM_REWARD, KXItemUIStruct.PREFAB_UI_ITEM_MISSION,
		KXItemUIStruct.PREFAB_UI_ITEM_STAGE, KXItemUIStruct.PREFAB_UI_ITEM_STAGE_POINT, KXItemUIStruct.PREFAB_UI_ITEM_UPGRADE,
	};

	static readonly string[] DialogPrefabs =
	{
		KXDialog.PREFAB_DIALOG_ITEM_FAST, KXDialog.PREFAB_DIALOG_ITEM_LEVEL_DETAIL, KXDialog.PREFAB_DIALOG_ITEM_UPGRADE_SKILL,
		KXDialog.PREFAB_DIALOG_ITEM_BUTTON_TIPS, KXDialog.PREFAB_DIALOG_ITEM_BOSS_INFO, KXDialog.PREFAB_DIALOG_ITEM_PURCHASE,
		KXDialog.PREFAB_DIALOG_ITEM_ABOUT, KXDialog.PREFAB_DIALOG_ITEM_UPGRADE_ARMOR, KXDialog.PREFAB_DIALOG_ITEM_CHOICE_EXP,
	};

	/// <summary>
	/// A fresh engine and save folder over the shipped data (loaded once per process), entered
	/// as after an offline login (no server time, battle result or running tutorial step, isSign
	/// owed or not; server time only if given), then frames to start the state.
	/// </summary>
	public static LobbyScene Open(bool signOwed = false, ServerTime sTime = null)
	{
		DataLoading.EnsureGameData();
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "lobby_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		PlayerPrefs.SetInt("isSign", signOwed ? Lobby.NONE : Lobby.DONE);
		Lobby.UIID = Lobby.BACK_LOCKED;
		KXTutorial.Singleton.SetCurEvent(null);	// a new save runs no tutorial chain yet
		GameData.Singleton.BattleResultModel.BattleStatus = BattleResultModel.Status.Normal;
		GameData.Singleton.STime = sTime;
		new GameObject("Game").AddComponent<Game>();
		RegisterPrefabs();
		LobbyScene s = new LobbyScene();
		s.Build();
		s.Frames(3);
		return s;
	}

	public void Frames(int n, float dt = 0.1f)
	{
		for (int i = 0; i < n; i++)
		{
			EngineLoop.Step(dt);
		}
	}

	public T Panel<T>() where T : KXPanel
	{
		return UIRoot.GetComponentInChildren<T>();
	}

	internal static void RegisterPrefabs()
	{
		foreach (string name in ItemPrefabs)
		{
			Prefab(name, Type.GetType(name + ", Game"));
		}
		foreach (string name in DialogPrefabs)
		{
			Prefab(name, Type.GetType(name + ", Game"));
		}
		GameObject boss = Prefab("BossItemTexture", null);
		Child(boss, "Texture", typeof(UITexture));
	}

	/// <summary>
	/// A column of the saved player row, as the table holds it after the queued writes ran.
	/// </summary>
	public static string Saved(string column)
	{
		return Saved(DbUtil.TABLE_PLAYER, null, Array.IndexOf(PlayerInfo.Columns, column));
	}

	/// <summary>
	/// Column i of the saved row of table whose first column is key (the first row for null).
	/// </summary>
	public static string Saved(string table, string key, int i)
	{
		foreach (string[] row in DbMgr.Singleton.DbAccess.ReadFullTable(table))
		{
			if (key == null || row[0].Trim('\'') == key)
			{
				return row[i].Trim('\'');
			}
		}
		return null;
	}

	/// <summary>
	/// Switches the lobby to a panel as its buttons do, and lets it show.
	/// </summary>
	public T Open<T>(int id) where T : KXPanel
	{
		Lobby.UIInvoke(new UIParams(id, UICallbackStatus.SWITCH, null));
		Frames(3);
		return Panel<T>();
	}

	public T DialogItem<T>() where T : Component
	{
		return Lobby.LobbyDialog.CurrentChild.GetComponent<T>();
	}

	internal static GameObject Prefab(string name, Type type)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (type != null)
		{
			Fill(go.AddComponent(type), 0);
		}
		Resources.Register(AssetsManager.RestType2PathName(AssetsManager.ResType.UIObject) + "/" + name, go);
		go.SetActive(true);
		return go;
	}

	internal void Build()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		new GameObject("Background").AddComponent<BGScroller>();

		UIRoot = new GameObject("UI Root");
		UIRoot.SetActive(false);
		UIRoot.AddComponent<UIRoot>();
		Child(UIRoot, "Camera", typeof(Camera));
		Child(UIRoot, "Distance", typeof(UILabel));

		Lobby = (Lobby)Child(UIRoot, "Lobby", typeof(Lobby));
		Lobby.KXUIRoot = UIRoot.GetComponent<UIRoot>();
		Lobby.TitlePanel = PanelOf<KXTitlePanel>();
		Lobby.RewardShowPanel = PanelOf<KXRewardShowPanel>();
		Lobby.PlayerProperty = PanelOf<KXPlayerPropertyPanel>();
		Lobby.MainPanel = PanelOf<KXMainPanel>();
		Lobby.SignPanel = PanelOf<KXSignPanel>();
		Lobby.LobbyDialog = PanelOf<KXDialog>();
		Lobby.GiftPackagePanel = PanelOf<KXGiftPackagePanel>();
		Lobby.MissionPanel = PanelOf<KXMissionPanel>();
		Lobby.LuckyDrawPanel = PanelOf<KXLuckyDrawPanel>();
		Lobby.ArmorUpgradePanel = PanelOf<KXArmorUpgradePanel>();
		Lobby.PetUpgradePanel = PanelOf<KXPetUpgradePanel>();
		Lobby.StagePanel = PanelOf<KXStageSelectPanel>();
		Lobby.BossSelectPanel = PanelOf<KXBossSelectPanel>();
		Fill(Lobby, 0);
		// The carousels' items go into their wrap content.
		((KXArmorUpgradePanel)Lobby.ArmorUpgradePanel).ItemParent = ((KXArmorUpgradePanel)Lobby.ArmorUpgradePanel).ScrollViewUtil.mUIWrapContent.gameObject;
		((KXPetUpgradePanel)Lobby.PetUpgradePanel).ItemParent = ((KXPetUpgradePanel)Lobby.PetUpgradePanel).ScrollViewUtil.mUIWrapContent.gameObject;
		((KXBossSelectPanel)Lobby.BossSelectPanel).ItemParent = ((KXBossSelectPanel)Lobby.BossSelectPanel).ScrollViewUtil.mUIWrapContent.gameObject;
		KXMissionPanel missions = (KXMissionPanel)Lobby.MissionPanel;
		missions.MainMC.MissionType = MissionContainer.MAIN_MISSION;
		missions.AchieveMC.MissionType = MissionContainer.ACHIEVE_MISSION;
		missions.EventMC.MissionType = MissionContainer.EVENT_MISSION;
		missions.DailyMC.MissionType = MissionContainer.DAILY_MISSION;
		UIRoot.SetActive(true);
	}

	T PanelOf<T>() where T : KXPanel
	{
		T panel = (T)Child(UIRoot, typeof(T).Name, typeof(T));
		Fill(panel, 0);
		return panel;
	}

	static Component Child(GameObject parent, string name, Type type)
	{
		GameObject go = name == "" ? parent : new GameObject(name);
		if (go != parent)
		{
			go.transform.parent = parent.transform;
		}
		return type == null ? null : go.GetComponent(type) ?? go.AddComponent(type);
	}

	/// <summary>
	/// Gives each unset public field that holds a scene object (a GameObject, a widget or a
	/// script, or an array or list of them) a child object of that type, named after the field.
	/// </summary>
	internal static void Fill(Component c, int depth)
	{
		if (c == null || depth > 3)
		{
			return;
		}
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			if (f.GetValue(c) != null || typeof(KXPanel).IsAssignableFrom(t) || t == typeof(Lobby))
			{
				continue;
			}
			if (t.IsArray && (t.GetElementType() == typeof(GameObject) || typeof(Component).IsAssignableFrom(t.GetElementType())))
			{
				Array a = Array.CreateInstance(t.GetElementType(), 3);
				for (int i = 0; i < 3; i++)
				{
					a.SetValue(Make(c.gameObject, f.Name + i, t.GetElementType(), depth), i);
				}
				f.SetValue(c, a);
			}
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && typeof(Component).IsAssignableFrom(t.GetGenericArguments()[0]))
			{
				IList list = (IList)Activator.CreateInstance(t);
				for (int i = 0; i < 3; i++)
				{
					list.Add(Make(c.gameObject, f.Name + i, t.GetGenericArguments()[0], depth));
				}
				f.SetValue(c, list);
			}
			else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && t != typeof(Transform))
			{
				f.SetValue(c, Make(c.gameObject, f.Name, t, depth));
			}
		}
	}

	static object Make(GameObject parent, string name, Type t, int depth)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		object[] named;
		if (Named.TryGetValue(name, out named))
		{
			for (int i = 0; i < named.Length; i += 2)
			{
				Fill(Child(go, (string)named[i], (Type)named[i + 1]), depth + 1);
			}
		}
		if (t == typeof(GameObject))
		{
			return go;
		}
		Component comp = go.GetComponent(t) ?? go.AddComponent(t);
		Fill(comp, depth + 1);
		return comp;
	}
}
