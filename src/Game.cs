/*
 * The game's service hub: one MonoBehaviour in the first scene, kept across scene loads. It drives
 * the scene's GameState (Initialize, PostInitialize, DoGameUpdate each frame, Uninitialize and
 * PostUninitialize on the first false), forwards events to the state's EventProc, runs actions
 * queued for the main thread, keeps the stamina, logout-time and extreme-offer timers, plays the
 * background music and hands payments to the billing SDK.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Release runs Initializing, Logo, Lobby, Battle; OfflineTest goes from Initializing straight
	/// to Battle; Debug switches no scene after Initializing.
	/// </summary>
	public enum RunMode
	{
		Release,
		OfflineTest,
		Debug,
	}

	/// <summary>
	/// Story, StoryMode and Stage name the one story mode.
	/// </summary>
	public enum GameMode
	{
		Story = 0,
		StoryMode = Story,
		Stage = Story,
		Endless,
		BossMode,
	}

	public enum Faction
	{
		Hero = 0,
		Enemy = 1,
	}

	public delegate void GameEventHandler(GameEvent e);
	public delegate void SCallback(string text);
	/// <summary>
	/// payResult 0 = paid; the caller then grants bag itself. Called for every outcome.
	/// </summary>
	public delegate void RMBResponse(int payResult, BigGiftBag bag);

	private enum StatePhase
	{
		None,
		WaitSignal,
		Running,
		Done,
	}

	public static Game Singleton;
	public static RunMode _RunMode = RunMode.Release;
	public static GameMode _GameMode = GameMode.Story;

	/// <summary>
	/// The scene's "UI Root" and its camera, refreshed on every scene load.
	/// </summary>
	public static GameObject NGUIRoot;
	public static Camera NGUICamera;

	/// <summary>
	/// Ground (y = 0) seen by Camera.main: SceneZero.x is the left edge, SceneZero.y the bottom
	/// edge's z; SceneWidth is the right edge's x and SceneHeight the top edge's z.
	/// </summary>
	public static Vector2 SceneZero;
	public static float SceneWidth;
	public static float SceneHeight;
	public static Vector3 Up = Vector3.up;
	public static Vector3 MaskWorldTopLength = Vector3.zero;
	public static Vector3 MaskWorldBottomLength = Vector3.zero;

	public static List<MsgBoxCtl> mbc_lst = new List<MsgBoxCtl>();

	/// <summary>
	/// Viewport fractions: x from the left, y from the top. LeftLow's depth is the hero's stay line.
	/// </summary>
	public Vector3 SpawnPoint_TopLeft = new Vector3(0.2f, 0f, 0f);
	public Vector3 SpawnPoint_TopMid = new Vector3(0.5f, 0f, 0f);
	public Vector3 SpawnPoint_TopRight = new Vector3(0.8f, 0f, 0f);
	public Vector3 SpawnPoint_LeftHigh = new Vector3(0f, 0.2f, 0f);
	public Vector3 SpawnPoint_LeftMid = new Vector3(0f, 0.5f, 0f);
	public Vector3 SpawnPoint_LeftLow = new Vector3(0f, 0.8f, 0f);
	public Vector3 SpawnPoint_RightHigh = new Vector3(1f, 0.2f, 0f);
	public Vector3 SpawnPoint_RightMid = new Vector3(1f, 0.5f, 0f);
	public Vector3 SpawnPoint_RightLow = new Vector3(1f, 0.8f, 0f);

	public bool DebugStringOnScreen = false;

	/// <summary>
	/// Stamina countdown text (empty hides it), stamina changed, extreme-offer time (null = ended).
	/// </summary>
	public SCallback StaminaTimeCallback;
	public SCallback StaminaChangedCallback;
	public SCallback ExtremeTimeCallback;

	/// <summary>
	/// Design resolution of the tutorial's screen points.
	/// </summary>
	public const float STAND_WIDTH = 720f;
	public const float STAND_HEIGHT = 1280f;
	public const string MAIN_BGM = "BGM_Main";
	public const float SAVE_LOGOUT_PERIOD = 5f;
	public const int EXTREME_SECONDS = 2 * 60 * 60;

	private GameState mCurrentState;
	private StatePhase mPhase = StatePhase.None;
	private string mSignalScene;
	private Func<string, bool> mSignalCheck;

	private List<Action> mMainThreadQueue = new List<Action>();
	private readonly object mQueueLock = new object();
	private int mMainThreadId;

	private bool mStaminaCounting;
	private int mStaminaSeconds;		// seconds left until stamina is full
	private float mStaminaTick;

	private bool mSavingLogoutTime;
	private float mLogoutTick;

	private bool mExtremeCounting;
	private bool mExtremeStarted;
	private int mExtremeSeconds;
	private float mExtremeTick;

	private AudioSource mBGMSource;

	public string CK_CID { get; set; }

	public GameState CurrentState
	{
		get { return mCurrentState; }
	}

	void Awake()
	{
		if (Singleton != null && Singleton != this)
		{
			Destroy(gameObject);
			return;
		}
		Singleton = this;
		mMainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
		DontDestroyOnLoad(gameObject);
		mBGMSource = gameObject.AddComponent<AudioSource>();
	}

	void Start()
	{
		PickUpState();
	}

	void OnDestroy()
	{
		if (Singleton == this)
		{
			Singleton = null;
		}
	}

	void OnLevelWasLoaded(int level)
	{
		PickUpState();
	}

	void Update()
	{
		RunMainThreadQueue();

		float dt = Time.unscaledDeltaTime;
		UpdateStamina(dt);
		UpdateLogoutTime(dt);
		UpdateExtremeTime(dt);

		GameState cs = mCurrentState;
		if (cs == null)
		{
			return;
		}
		if (mPhase == StatePhase.WaitSignal)
		{
			if (mSignalCheck(mSignalScene))
			{
				mSignalCheck = null;
				mPhase = StatePhase.Running;
				cs.PostInitialize();
			}
		}
		else if (mPhase == StatePhase.Running)
		{
			if (!cs.DoGameUpdate())
			{
				// Done first: Uninitialize may switch the scene, which must not run it again.
				mPhase = StatePhase.Done;
				cs.Uninitialize();
				cs.PostUninitialize();
			}
		}
		cs.EventProc.Update(dt);
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			RunMainThreadQueue();
			SaveLogoutTime();
		}
	}

	void OnApplicationQuit()
	{
		RunMainThreadQueue();
		SaveLogoutTime();
	}

	/// <summary>
	/// Refreshes the scene references and starts the scene's state. After an async switch the state
	/// waits for the signal before PostInitialize.
	/// </summary>
	private void PickUpState()
	{
		RefreshScene();
		mCurrentState = (GameState)FindObjectOfType(typeof(GameState));
		mPhase = StatePhase.None;
		if (mCurrentState == null)
		{
			return;
		}
		KXDebug.Log("Game state: " + mCurrentState.GetStateEnum());
		mCurrentState.Initialize();
		if (mSignalCheck != null)
		{
			mPhase = StatePhase.WaitSignal;
		}
		else
		{
			mPhase = StatePhase.Running;
			mCurrentState.PostInitialize();
		}
	}

	private void RefreshScene()
	{
		NGUIRoot = GameObject.Find("UI Root");
		NGUICamera = null;
		if (NGUIRoot != null)
		{
			Transform cam = NGUIRoot.transform.Find("Camera");
			if (cam != null)
			{
				NGUICamera = cam.GetComponent<Camera>();
			}
		}

		Camera main = Camera.main;
		Vector3 bottomLeft, topRight;
		if (main != null
			&& ScreenToGround(main, Vector3.zero, out bottomLeft)
			&& ScreenToGround(main, new Vector3(Screen.width, Screen.height, 0), out topRight))
		{
			SceneZero = new Vector2(bottomLeft.x, bottomLeft.z);
			SceneWidth = topRight.x;
			SceneHeight = topRight.z;
		}
	}

	private static bool ScreenToGround(Camera cam, Vector3 screenPos, out Vector3 p)
	{
		Ray r = cam.ScreenPointToRay(screenPos);
		p = Vector3.zero;
		if (Mathf.Approximately(r.direction.y, 0))
		{
			return false;
		}
		float t = -r.origin.y / r.direction.y;
		p = r.origin + r.direction * t;
		return true;
	}

	public bool IsInCurrentState(GameState.States s)
	{
		return mCurrentState != null && mCurrentState.GetStateEnum() == s;
	}

	/// <summary>
	/// Loads the scene; its state is picked up once it has loaded. A state still running is not
	/// uninitialized.
	/// </summary>
	public void SwitchScene(string name)
	{
		KXDebug.Log("SwitchScene: " + name);
		mSignalCheck = null;
		Application.LoadLevel(name);
	}

	/// <summary>
	/// reset(name), then loads the scene in the background. Its state is initialized when it has
	/// loaded; check(name) is then polled once a frame, and PostInitialize follows its first true.
	/// flag changes nothing here.
	/// </summary>
	public void SwitchSceneAsyncWaitSignal(string name, Action<string> reset, Func<string, bool> check, bool flag = false)
	{
		KXDebug.Log("SwitchSceneAsyncWaitSignal: " + name);
		reset(name);
		mSignalScene = name;
		mSignalCheck = check;
		Application.LoadLevelAsync(name);
	}

	public void RegisterEventHandler(int code, GameEventHandler handler)
	{
		if (mCurrentState != null)
		{
			mCurrentState.EventProc.RegisterEventHandler(code, handler);
		}
	}

	public void UnregisterEventHandler(int code, GameEventHandler handler)
	{
		if (mCurrentState != null)
		{
			mCurrentState.EventProc.UnregisterEventHandler(code, handler);
		}
	}

	public void SendEvent(GameEvent e, object sender, float delaySeconds)
	{
		if (mCurrentState != null)
		{
			mCurrentState.EventProc.SendEvent(e, sender, delaySeconds);
		}
	}

	/// <summary>
	/// Runs the action at once on the main thread; from another thread, in the next Update, in the
	/// order queued.
	/// </summary>
	public void QueueOnMainThread(Action a)
	{
		if (System.Threading.Thread.CurrentThread.ManagedThreadId == mMainThreadId)
		{
			a();
			return;
		}
		lock (mQueueLock)
		{
			mMainThreadQueue.Add(a);
		}
	}

	private void RunMainThreadQueue()
	{
		List<Action> actions;
		lock (mQueueLock)
		{
			if (mMainThreadQueue.Count == 0)
			{
				return;
			}
			actions = mMainThreadQueue;
			mMainThreadQueue = new List<Action>();
		}
		foreach (Action a in actions)
		{
			a();
		}
	}

	public void SetSpriteName(UISprite sprite, string name)
	{
		if (sprite != null)
		{
			sprite.spriteName = name;
		}
	}

	/// <summary>
	/// A point in the STAND_WIDTH x STAND_HEIGHT design resolution to screen pixels.
	/// </summary>
	public Vector2 StandWHPt2ScreenPt(Vector2 p)
	{
		return new Vector2(p.x * Screen.width / STAND_WIDTH, p.y * Screen.height / STAND_HEIGHT);
	}

	#region 体力
	/// <summary>
	/// Counts down the seconds until stamina is full: one point every StaminaResumeSeconds, the
	/// time to the next point through StaminaTimeCallback every second.
	/// </summary>
	public void StartCountDownStamina(int seconds)
	{
		mStaminaSeconds = seconds;
		mStaminaTick = 0;
		mStaminaCounting = seconds > 0;
	}

	public void ConsumeStamina(int value)
	{
		PlayerInfo.Singleton.CurStamina -= value;
		if (!PlayerInfo.Singleton.StaminaIsFull())
		{
			if (mStaminaCounting)
			{
				mStaminaSeconds += value * PlayerInfo.StaminaResumeSeconds;
			}
			else
			{
				StartCountDownStamina((PlayerInfo.DefaultStamina - PlayerInfo.Singleton.CurStamina) * PlayerInfo.StaminaResumeSeconds);
			}
		}
		if (StaminaChangedCallback != null)
		{
			StaminaChangedCallback(PlayerInfo.Singleton.CurStamina.ToString());
		}
	}

	public void ResumeStamina(int value)
	{
		PlayerInfo.Singleton.CurStamina += value;
		if (PlayerInfo.Singleton.StaminaIsFull())
		{
			StopCountDownStamina();
		}
		else if (mStaminaCounting)
		{
			mStaminaSeconds -= value * PlayerInfo.StaminaResumeSeconds;
		}
		if (StaminaChangedCallback != null)
		{
			StaminaChangedCallback(PlayerInfo.Singleton.CurStamina.ToString());
		}
	}

	private void StopCountDownStamina()
	{
		mStaminaCounting = false;
		if (StaminaTimeCallback != null)
		{
			StaminaTimeCallback("");
		}
	}

	private void UpdateStamina(float dt)
	{
		if (!mStaminaCounting)
		{
			return;
		}
		mStaminaTick += dt;
		while (mStaminaCounting && mStaminaTick >= 1f)
		{
			mStaminaTick -= 1f;
			mStaminaSeconds--;
			if (mStaminaSeconds % PlayerInfo.StaminaResumeSeconds == 0)
			{
				PlayerInfo.Singleton.CurStamina += 1;
				if (StaminaChangedCallback != null)
				{
					StaminaChangedCallback(PlayerInfo.Singleton.CurStamina.ToString());
				}
			}
			if (mStaminaSeconds <= 0 || PlayerInfo.Singleton.StaminaIsFull())
			{
				StopCountDownStamina();
			}
			else if (StaminaTimeCallback != null)
			{
				int next = mStaminaSeconds % PlayerInfo.StaminaResumeSeconds;
				StaminaTimeCallback(FormatTime(next == 0 ? PlayerInfo.StaminaResumeSeconds : next));
			}
		}
	}
	#endregion

	/// <summary>
	/// 开启保存登出时间: writes the time (epoch milliseconds, like the server time) to
	/// PlayerPrefs every SAVE_LOGOUT_PERIOD seconds and on pause or quit.
	/// </summary>
	public void StartSaveLogoutTime()
	{
		mSavingLogoutTime = true;
		mLogoutTick = 0;
		SaveLogoutTime();
	}

	private void UpdateLogoutTime(float dt)
	{
		if (!mSavingLogoutTime)
		{
			return;
		}
		mLogoutTick += dt;
		if (mLogoutTick >= SAVE_LOGOUT_PERIOD)
		{
			mLogoutTick = 0;
			SaveLogoutTime();
		}
	}

	private void SaveLogoutTime()
	{
		if (mSavingLogoutTime)
		{
			long ms = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
			PlayerPrefs.SetString(PlayerPrefsKeyUtil.LAST_SAVE_TIME, ms.ToString());
		}
	}

	/// <summary>
	/// Time left on the extreme offer, EXTREME_SECONDS from the first start in a session, through
	/// ExtremeTimeCallback every second; null once it has run out.
	/// </summary>
	public void StartCountDownExtremeTime()
	{
		if (!mExtremeStarted)
		{
			mExtremeStarted = true;
			mExtremeSeconds = EXTREME_SECONDS;
			mExtremeTick = 0;
		}
		mExtremeCounting = true;
		if (ExtremeTimeCallback != null)
		{
			ExtremeTimeCallback(mExtremeSeconds > 0 ? FormatTime(mExtremeSeconds) : null);
		}
	}

	public void StopCountDownExtremeTime()
	{
		mExtremeCounting = false;
	}

	private void UpdateExtremeTime(float dt)
	{
		if (!mExtremeCounting || mExtremeSeconds <= 0)
		{
			return;
		}
		mExtremeTick += dt;
		while (mExtremeTick >= 1f && mExtremeSeconds > 0)
		{
			mExtremeTick -= 1f;
			mExtremeSeconds--;
			if (ExtremeTimeCallback != null)
			{
				ExtremeTimeCallback(mExtremeSeconds > 0 ? FormatTime(mExtremeSeconds) : null);
			}
		}
	}

	private static string FormatTime(int seconds)
	{
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		if (t.Hours > 0)
		{
			return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
		}
		return string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
	}

	#region 音乐
	public void PlayMainBGM()
	{
		SetBGM(MAIN_BGM);
	}

	/// <summary>
	/// Loops the clip Resources "Audio/name" on the Game object; the clip already playing is kept.
	/// </summary>
	public void SetBGM(string name)
	{
		AudioClip clip = Resources.Load("Audio/" + name) as AudioClip;
		if (clip == null)
		{
			KXDebug.LogError("BGM not found: " + name);
			return;
		}
		if (mBGMSource.clip == clip && mBGMSource.isPlaying)
		{
			return;
		}
		mBGMSource.clip = clip;
		mBGMSource.loop = true;
		mBGMSource.Play();
	}

	/// <summary>
	/// Toggles mute; returns true when now muted.
	/// </summary>
	public bool ChangeAudio()
	{
		AudioListener.pause = !AudioListener.pause;
		return AudioListener.pause;
	}
	#endregion

	#region 平台
	/// <summary>
	/// China Telecom carrier build: no.
	/// </summary>
	public bool IsDianxin()
	{
		return false;
	}

	public void MoreGame()
	{
	}

	public void ExitGame()
	{
		Application.Quit();
	}

	/// <summary>
	/// No channel SDK: the default channel "0".
	/// </summary>
	public string GetChannelId()
	{
		if (StringUtil.IsNull(CK_CID))
		{
			CK_CID = "0";
		}
		return CK_CID;
	}

	public string GetVersionName()
	{
		return "1.0.0";
	}

	/// <summary>
	/// A free bag, or one with no money price (the battle pack 102, paid in diamonds by its
	/// caller), answers 0 at once; any other product goes to the billing SDK. cb fires for every
	/// outcome.
	/// </summary>
	public void RMBPay(int productId, RMBResponse cb)
	{
		BigGiftBag bag = BigGiftBag.GetGiftByProductId(productId);
		if (bag != null && (bag.IsFree || bag.Price == 0))
		{
			cb(0, bag);
			return;
		}
		Billing.PaymentStub.Pay(productId, (int result) => {
			cb(result, bag);
		});
	}
	#endregion
}
