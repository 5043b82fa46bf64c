/*
 * Stand-in for the Unity player: sets the save folder (persistentDataPath) and the bundled data
 * folder (streamingAssetsPath), builds the first scene (a GameObject with Game and one with
 * Initializing) and runs frames paced in real time until Application.Quit, Ctrl+C or a frame
 * limit. Application.LoadLevel builds the named scene from Scenes.
 * usage: dotnet run --project stubs/Player [saveFolder] [frameLimit]
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
		string saveDir = args.Length > 0 ? args[0] : "save";
		int frameLimit = args.Length > 1 ? int.Parse(args[1]) : 0;
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; sCancel = true; };

		Start(saveDir);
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
		BuildScene(FirstScene);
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

	private static void BuildLobby()
	{
		BuildUIRoot();
		new GameObject("Lobby").AddComponent<Lobby>();
	}

	private static void BuildBattle()
	{
		BuildUIRoot();
	}
}
