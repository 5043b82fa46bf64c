/*
 * Stand-in for the Unity player: sets the save folder (persistentDataPath) and the bundled data
 * folder (streamingAssetsPath), builds the first scene (a GameObject with Game and one with
 * Initializing) and runs frames paced in real time until Application.Quit, Ctrl+C or a frame
 * limit. Application.LoadLevel builds the named scene from Scenes.
 * usage: dotnet run --project stubs/Player [--online] [saveFolder] [frameLimit]
 * --online starts the server stand-in and maps the game's hosts to it (else the game runs offline).
 */
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Threading;
using UnityEngine;

public static partial class Program
{
	public const string FirstScene = "Start";
	public const float FrameTime = 1f / 30f;
	public const int ScreenWidth = 720;
	public const int ScreenHeight = 1280;

	/// <summary>
	/// Scene builders by scene name; each creates the scene's objects with their inspector values.
	/// </summary>
	public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
	{
		{ FirstScene, BuildFirstScene },
		{ "Logo", BuildLogo },
		{ "Lobby", BuildLobby },
		{ "Battle", BuildBattle },
	};

	private static volatile bool sCancel;

	public static int Main(string[] args)
	{
		bool online = Array.IndexOf(args, "--online") >= 0;
		args = Array.FindAll(args, a => a != "--online");
		string saveDir = args.Length > 0 ? args[0] : "save";
		int frameLimit = args.Length > 1 ? int.Parse(args[1]) : 0;
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; sCancel = true; };

		Start(saveDir);
		if (online)
		{
			GoOnline(Server.GameServer.Start());
		}
		int frames = Run(frameLimit, true, null);
		Console.WriteLine("Player: stopped after " + frames + " frames" + (EngineLoop.QuitRequested ? " (Application.Quit)" : ""));
		return 0;
	}

	/// <summary>
	/// Resets the engine, points it at the save folder and the bundled data, and builds scene 0.
	/// </summary>
	public static void Start(string saveDir)
	{
		EngineLoop.Reset();
		Directory.CreateDirectory(saveDir);
		Application.persistentDataPath = Path.GetFullPath(saveDir);
		Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		Screen.width = ScreenWidth;
		Screen.height = ScreenHeight;
		EngineLoop.SceneBuilder = BuildScene;
		RegisterTutorialBubbles();
		BuildScene(FirstScene);
	}

	/// <summary>
	/// Points the hosts the scripts name at the server stand-in on 127.0.0.1:port.
	/// </summary>
	public static void GoOnline(int port)
	{
		foreach (string host in new[] { "203.0.113.10", "game.example", "redeem.example" })
		{
			WWW.HostMap[host] = "127.0.0.1:" + port;
		}
	}

	public static void BuildScene(string name)
	{
		Action build;
		if (Scenes.TryGetValue(name, out build))
		{
			build();
		}
		else
		{
			UnityEngine.Debug.LogError("Player: no scene named " + name);
		}
	}

	/// <summary>
	/// Runs frames until Application.Quit, Ctrl+C, frameLimit frames (0 = none) or until() is true.
	/// realTime paces them at FrameTime; otherwise each frame takes FrameTime of game time at once.
	/// Returns the number of frames run.
	/// </summary>
	public static int Run(int frameLimit, bool realTime, Func<bool> until)
	{
		Stopwatch clock = Stopwatch.StartNew();
		double last = 0;
		int frames = 0;
		while (!EngineLoop.QuitRequested && !sCancel && (frameLimit <= 0 || frames < frameLimit))
		{
			if (until != null && until())
			{
				break;
			}
			float dt = FrameTime;
			if (realTime)
			{
				double wait = frames * (double)FrameTime - clock.Elapsed.TotalSeconds;
				if (wait > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
				double now = clock.Elapsed.TotalSeconds;
				dt = frames == 0 ? FrameTime : (float)(now - last);
				last = now;
			}
			EngineLoop.Step(dt);
			frames++;
		}
		return frames;
	}

	/// <summary>
	/// Build index 0: Game (kept across scenes) and the Initializing state. Its loading bar and UI
	/// camera are optional and left out.
	/// </summary>
	private static void BuildFirstScene()
	{
		new GameObject("Game").AddComponent<Game>();
		new GameObject("Initializing").AddComponent<Initializing>();
	}

	/// <summary>
	/// NGUI "UI Root" with its "Camera"; Game reads both after each load.
	/// </summary>
	private static GameObject BuildUIRoot()
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject cam = new GameObject("Camera");
		cam.transform.parent = root.transform;
		cam.AddComponent<Camera>();
		return root;
	}

	/// <summary>
	/// Top-down main camera over the ground plane (y = 0), which the lobby's hangar demo and the
	/// battle look at.
	/// </summary>
	public static void BuildMainCamera()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 10;
		cam.transform.position = new Vector3(0, 20, 0);
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
	}

	/// <summary>
	/// Logo: the version label and the title Spine animation, whose end starts the login work.
	/// </summary>
	private static void BuildLogo()
	{
		GameObject root = BuildUIRoot();
		Logo logo = new GameObject("Logo").AddComponent<Logo>();

		GameObject version = new GameObject("VersionName");
		version.transform.parent = root.transform;
		logo.VersionNameLabel = version.AddComponent<UILabel>();

		GameObject title = new GameObject("TitleLogo");
		title.transform.parent = root.transform;
		logo.mTitleLogoSpineAnimation = title.AddComponent<SkeletonAnimation>();
		logo.mTitleLogoSpineAnimation.AnimationName = "animation";
	}

	/// <summary>
	/// Lobby: the main camera and background scroller of the hangar demo, the UI Root with the
	/// distance label the scroller finds, the loading indicator, and the lobby tutorial.
	/// </summary>
	private static void BuildLobby()
	{
		BuildMainCamera();
		new GameObject("Background").AddComponent<BGScroller>();
		GameObject root = BuildUIRoot();
		Child(root, "Distance").AddComponent<UILabel>();
		new GameObject("LobbyTutorial").AddComponent<LobbyTutorial>();

		Lobby lobby = new GameObject("Lobby").AddComponent<Lobby>();
		lobby.KXUIRoot = root.GetComponent<UIRoot>();
		lobby.KXLoadingGo = Child(root, "Loading");
		lobby.LobbyDialog = Child(root, "Dialog").AddComponent<KXDialog>();
		lobby.GiftPackagePanel = Child(root, "GiftPackage").AddComponent<KXGiftPackagePanel>();
	}

	public static GameObject Child(GameObject parent, string path)
	{
		GameObject go = parent;
		foreach (string name in path.Split('/'))
		{
			Transform t = go.transform.Find(name);
			if (t == null)
			{
				t = new GameObject(name).transform;
				t.parent = go.transform;
			}
			go = t.gameObject;
		}
		return go;
	}

	/// <summary>
	/// Battle: the top-down orthographic main camera over the ground plane, the background
	/// scroller, the HUD GameScene finds under "UI Root", the battle tutorial and the Battle state
	/// with its shade, debug labels, gift panel, diamond shop (three purchase cards,
	/// each tapped by its button) and revive dialog (the last three start hidden).
	/// </summary>
	private static void BuildBattle()
	{
		BuildMainCamera();
		new GameObject("Background").AddComponent<BGScroller>().tileSizeZ = 10;

		GameObject root = BuildUIRoot();
		foreach (string path in new[] { "player/score_desc/score", "player/level/value", "Distance", "skill_bg/time", "shield_bg/time" })
		{
			Child(root, path).AddComponent<UILabel>();
		}
		foreach (string path in new[] { "player/head/icon", "skill_bg", "shield_bg", "skill_bg/time/cd", "shield_bg/time/cd" })
		{
			Child(root, path).AddComponent<UISprite>();
		}
		Child(root, "Pasue");
		Child(root, "ReadyGo").AddComponent<SkeletonAnimation>().AnimationName = "animation";
		Child(root, "ReadyGo").SetActive(false);
		new GameObject("BattleTutorial").AddComponent<BattleTutorial>();

		Battle battle = new GameObject("Battle").AddComponent<Battle>();
		UIEventListener.Get(Child(root, "skill_bg")).onClick = go => battle.UseBomb();
		UIEventListener.Get(Child(root, "shield_bg")).onClick = go => battle.UseShield();
		battle.Shade = Child(root, "Shade");
		battle.Shade.SetActive(false);
		battle.mTest = Child(root, "Test");
		Child(battle.mTest, "LevelInfo").AddComponent<UILabel>();
		Child(battle.mTest, "PlayerInfo").AddComponent<UILabel>();

		GameObject gift = Child(root, "GiftPackage");
		battle.KXGiftPackagePanel = gift.AddComponent<KXGiftPackagePanel>();
		battle.KXGiftPackagePanel.bCollider = gift.AddComponent<BoxCollider>();
		battle.KXGiftPackagePanel.closeGo = Child(gift, "Close");
		battle.KXGiftPackagePanel.fingerGo = Child(gift, "Finger");
		KXGiftbagitem item = battle.KXGiftPackagePanel.gItem = Child(gift, "Item").AddComponent<KXGiftbagitem>();
		item.ItemSprite = Child(gift, "Item/Item").AddComponent<UISprite>();
		item.QtySprite = Child(gift, "Item/Qty").AddComponent<UISprite>();
		item.ItemText = Child(gift, "Item/Text").AddComponent<UILabel>();

		GameObject shop = Child(root, "BattlePurchase");
		shop.SetActive(false);
		battle.BattlePurchase = shop.AddComponent<BattlePurchase>();
		KXDialogItemPurchase cards = battle.BattlePurchase.KXPurchase = Child(shop, "Cards").AddComponent<KXDialogItemPurchase>();
		cards.CardItems = new List<KXPurchaseCardItem>();
		for (int i = 0; i < 3; i++)
		{
			GameObject go = Child(shop, "Cards/Card" + i);
			KXPurchaseCardItem card = go.AddComponent<KXPurchaseCardItem>();
			card.ObjectSprite = Child(go, "Object").AddComponent<UISprite>();
			card.PurchaseBtn = Child(go, "PurchaseBtn").AddComponent<UISprite>();
			card.kxButton = card.PurchaseBtn.gameObject.AddComponent<KXButton>();
			card.kxButton.onSpineClick.Add(new EventDelegate(card.Purchase));
			card.FirstText = Child(go, "FirstText").AddComponent<UILabel>();
			card.SecondText = Child(go, "SecondText").AddComponent<UILabel>();
			card.ThirdlyText = Child(go, "ThirdlyText").AddComponent<UILabel>();
			card.DiamondPriceLabel = Child(go, "DiamondPrice").AddComponent<UILabel>();
			card.CoinPriceLabel = Child(go, "CoinPrice").AddComponent<UILabel>();
			cards.CardItems.Add(card);
		}

		GameObject revive = Child(root, "Revive");
		revive.SetActive(false);
		battle.Revive = revive.AddComponent<Revive>();
		battle.Revive.FirstRevive = Child(revive, "FirstRevive");
		battle.Revive.NormalRevive = Child(revive, "NormalRevive");
		battle.Revive.SuperRevive = Child(revive, "SuperRevive");
		Child(revive, "NormalRevive/Icon_Diamond/Label").AddComponent<UILabel>();
	}
}
