/*
 * Runs the startup state. It sets up crash reporting, paths and the local database, picks a
 * version list of CSV data files, loads every listed file, retries failed ones and fills a logo
 * sprite as a progress bar. CheckVersion runs when the network is reachable and CheckVersionNoNet
 * otherwise; both hand a result map to CheckVersionCallback. Each file load reports to
 * CheckCsvComplete, which counts attempts and either loads the game data or starts a retry round.
 * mInitialized is set only after the data is complete and the final fill has run.
 */
using Core;
using CsvHelper;
using ES2Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Data;
using System.Runtime.CompilerServices;
using UnityEngine;
using KXSGCodec;

public class Initializing : GameState
{
    /// <summary>
    /// Filled in steps as a progress bar. When it is null the animations are skipped and their
    /// callbacks run at once.
    /// </summary>
    public UISprite mArmorLogoSprite;

    public bool DataEyeEnable = true;
    public bool BuglyEnable = true;

    /// <summary>
    /// Set only by Initialized. DoGameUpdate returns true until then.
    /// </summary>
    private bool mInitialized;

    private int loadCount;//每次update准备下载的csv数量
    private int reloadCount;//loadCount=0的情况下准备进行下一次重试的次数

    /// <summary>
    /// Set once every CSV has parsed and the game data has loaded. Both animation callbacks read it
    /// to decide who starts the final fill.
    /// </summary>
    private bool mIsCsvComplete;
    /// <summary>
    /// True while a LoadAnimation coroutine is running, so EndLoadingAnim leaves the final fill to
    /// StartLoadingAnimCallback.
    /// </summary>
    private bool mIsLoading;
    

    public Camera mUIcamera;

    public override GameState.States GetStateEnum()
    {
        return GameState.States.Initializing;
    }
    public override void Initialize()
    {
        if (BuglyEnable)
        {
            BuglyInit.Init();
        }

        PathManager.Singleton.Initialize();

        DbMgr.Singleton.CreateDB();
        GetServerFile();
    }

    //支援初始化在Initialize未完成的情况能顺利进入游戏
    public override void PostInitialize()
    {
    }

    public override bool DoGameUpdate()
    {
        return mInitialized == false;
    }

    public override void Uninitialize()
    {
        // Release mode goes to the Logo scene and OfflineTest goes to Battle. Any other run mode
        // switches no scene here.
        if (Game._RunMode == Game.RunMode.Release)
        {
            Game.Singleton.SwitchScene("Logo");
        }
        else
        {
            if (Game._RunMode == Game.RunMode.OfflineTest)
            {
                Game.Singleton.SwitchScene("Battle");
            }
        }
    }
    public override void PostUninitialize()
    {
    }

    private void Initialized()
    {
        // Hides the UI camera once loading is done. A missing camera is skipped.
        if (mUIcamera != null)
        {
            mUIcamera.gameObject.SetActive(false);
        }

        mInitialized = true;
    }

    /// <summary>
    /// 获取远程文件，与本地文件进行比较，若没有则更新
    /// </summary>
    void GetServerFile()
    {
        KXDebug.Log("load csv start: " + Time.time);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Both version checks report to the same callback, so the later steps do not depend on
            // which path ran.
            StartCoroutine(CheckVersion(CheckVersionCallback));
        }
        else
        {
            //如果第一次进游戏就无网络情况
            StartCoroutine(CheckVersionNoNet(CheckVersionCallback));
        }

        // The fill starts right away and runs alongside the version check, because the check's
        // coroutine yields on its request.
        StartLoadingAnim();
    }

    /// <summary>
    /// 通过远程加载Version.csv文件并且与本地进行比较，进行更新操作;
    /// 外加错误验证判断
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckVersion(Action<Dictionary<string,object>> callback)
    {
        bool isSuc = true;//是否成功
        bool needUpdate = false; //是否需要更新

        string url = CsvHelper.Csv.VERSION_CSV_URL;
        // The local copy is stored under the URL's last path segment. For example, a URL ending in
        // /Version.csv gives Version.csv.
        string fileName = url.Substring(url.LastIndexOf('/') + 1);

        Dictionary<string, object> callbackValue = new Dictionary<string, object>();

        
        //本地Version.csv
        string oldVersionString =  FileUtils.loadFileFromLocal(fileName,Csv.LOCAL_BASE_PATH);

        WWW www = new WWW(url);

        yield return www;

        if (StringUtil.IsNull(www.error) && www.isDone)
        {
            isSuc = true;

            //****比较本地与远程的Version的值****

            //服务器新的Version.csv
            string newVersionString = www.text;
            Version newVersion = CsvMgr.GetInstance().ParserVersion(newVersionString);
            // A valid server list becomes current here. The equal-version case below switches back
            // to the local one.
            if (newVersion != null)
            {
                //设置当前对象
                CsvMgr.GetInstance().CurrentVersion = newVersion;
                if (!StringUtil.IsNull(oldVersionString))//先判断是否有本地文件
                {
                    //本地的Version.csv
                    Version oldVersion = CsvMgr.GetInstance().ParserVersion(oldVersionString);
                    // A higher or a lower server versionCode both trigger a full update, and only
                    // an equal code keeps the local files. For example, server 12 against local 11
                    // or 13 updates, while 12 against 12 reads local.
                    if (oldVersion != null)
                    {
                        //服务器与本地都有Version.csv文件，开始比较
                        if (newVersion.versionCode > oldVersion.versionCode)
                        {
                            KXDebug.Log("更新");
                            needUpdate = true;
                        }
                        else if (newVersion.versionCode == oldVersion.versionCode)
                        {
                            KXDebug.Log("读取本地csv");
                            //不用更新，从本地获取csv数据;
                            callbackValue.Add("intNeedUpdate", Csv.ACTION_LOCAL);
                            needUpdate = false;
                            CsvMgr.GetInstance().CurrentVersion = oldVersion;
                        }
                        else
                        {
                            KXDebug.Log("服务器版本更小,资源重置");
                            needUpdate = true;

                            
                        }
                    }
                    else
                    {
                        //本地文件好像损坏了,更新
                        KXDebug.Log("本地文件已经被损坏,更新");
                        needUpdate = true;
                    }
                }
                else
                {
                    KXDebug.Log("第一次登陆");
                    needUpdate = true;
                }
            }
            else
            {
                //服务器数据被损坏啊
                needUpdate = false;

                // A server list that fails to parse falls back to the local list without updating.
                // If that also fails, the result is a failure and the callback quits the game.
                string e = "服务器文件已经被损坏";
                Version oldVersion = CsvMgr.GetInstance().ParserVersion(oldVersionString);
                if (oldVersion != null)
                {
                    e += ",读取本地文件";
                    //不用更新，从本地获取csv数据;
                    callbackValue.Add("intNeedUpdate", Csv.ACTION_LOCAL);
                    //设置当前对象
                    CsvMgr.GetInstance().CurrentVersion = oldVersion;
                }
                else
                {
                    e += ",本地文件也被损坏,不能进入游戏";

                    isSuc = false;
                    KXDebug.LogError(e);
                }

                KXDebug.Log(e);
            }



            // The server list is written to disk only when an update is needed, after the
            // comparison has already used the old local text.
            if (needUpdate)
            {
                //有必要延迟，让jason走完流程
                yield return new WaitForSeconds(1f);
                //保存变化
                FileUtils.saveFileToLocal(fileName, Csv.LOCAL_BASE_PATH, www.text);
            }

        }
        else
        {
            //请求数据出错
            Version version = null;
            if (StringUtil.IsNull(oldVersionString))
            {
                //本地没有数据，从包内StreamingAssets载入
                url = Csv.VERSION_CSV_URL_NONET;
                WWW _www = new WWW(url);
                yield return _www;

                // The bundled list is saved as the local one and tagged ACTION_FIRST_BUT_NONET. A
                // failed bundled read marks failure after a one-second wait.
                if (StringUtil.IsNull(_www.error) && _www.isDone)
                {
                    version = CsvMgr.GetInstance().ParserVersion(_www.text);
                    //保存变化
                    FileUtils.saveFileToLocal(fileName, Csv.LOCAL_BASE_PATH, _www.text);
                    //强制下载
                    callbackValue.Add("intNeedUpdate", Csv.ACTION_FIRST_BUT_NONET);
                }
                else
                {
                    KXDebug.LogError("StreamingAssets没有version.csv或者读取失败");
                    isSuc = false;
                    yield return new WaitForSeconds(1f);
                }
                _www.Dispose();
            }
            else
            {
                version = CsvMgr.GetInstance().ParserVersion(oldVersionString);
                //不用更新，从本地获取csv数据;
                callbackValue.Add("intNeedUpdate", Csv.ACTION_LOCAL);
            }

            // The version is null here if the local or bundled file failed to load or parse; isSuc
            // is false in that case, so the callback quits the game.
            if (version == null)
            {
                isSuc = false;
            }
            CsvMgr.GetInstance().CurrentVersion = version;
        }

        //释放内存
        if (www != null)
        {
            www.Dispose();
        }

        // The map always carries needUpdate and isSuc. intNeedUpdate is added on every path that
        // succeeds without an update, which is the only case where the callback reads it.
        callbackValue.Add("needUpdate", needUpdate);
        callbackValue.Add("isSuc", isSuc);

        callback(callbackValue);

        yield return 0;
    }

    /// <summary>
    /// 无网络时读取本地Version.csv，本地没有则从包内载入
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckVersionNoNet(Action<Dictionary<string, object>> callback)
    {
        bool isSuc = true;//是否成功
        bool needUpdate = false; //是否需要更新
        
        Dictionary<string, object> callbackValue = new Dictionary<string, object>();


        //本地Version.csv
        string oldVersionString = FileUtils.loadFileFromLocal("Version.csv", Csv.LOCAL_BASE_PATH);
        Version version = null;
        if (StringUtil.IsNull(oldVersionString))
        {
            //本地没有数据，从包内StreamingAssets载入
            string url = Csv.VERSION_CSV_URL_NONET;
            WWW _www = new WWW(url);
            yield return _www;

            if (StringUtil.IsNull(_www.error) && _www.isDone)
            {
                version = CsvMgr.GetInstance().ParserVersion(_www.text);
                //保存变化
                FileUtils.saveFileToLocal("Version.csv", Csv.LOCAL_BASE_PATH, _www.text);
                //强制下载
                callbackValue.Add("intNeedUpdate", Csv.ACTION_FIRST_BUT_NONET);
            }
            else
            {
                KXDebug.LogError("StreamingAssets没有version.csv或者读取失败");
                isSuc = false;
                yield return new WaitForSeconds(1f);
            }
            _www.Dispose();
        }
        else
        {
            version = CsvMgr.GetInstance().ParserVersion(oldVersionString);
            //不用更新，从本地获取csv数据;
            callbackValue.Add("intNeedUpdate", Csv.ACTION_LOCAL);
        }

        // A local or bundled file that failed to load or parse leaves version null, and the
        // callback then quits the game.
        if (version == null)
        {
            isSuc = false;
        }
        CsvMgr.GetInstance().CurrentVersion = version;
        // needUpdate is always false on this path, so the callback gives every file the single
        // intNeedUpdate action set above.
        callbackValue.Add("needUpdate", needUpdate);
        callbackValue.Add("isSuc", isSuc);

        callback(callbackValue);

        yield return 0;
    }

    /// <summary>
    /// 重新加载未成功csv
    /// </summary>
    void ReloadCsv()
    {
        // Starts a retry round. loadCount restarts from the number of files already complete and
        // only incomplete files load again, so the count again reaches the list size when the
        // round ends.
        loadCount = 0;
        reloadCount++;
        

        // Allows three retry rounds. The fourth call quits the application.
        if (reloadCount > 3)
        {
            reloadCount = 0;
            KXDebug.LogError("读取失败:illegal csv");

            Application.Quit();
            return;
        }



        foreach (Csv csv in CsvMgr.GetInstance().CsvFileArrayList)
        {
            if (csv.IsComplete)
            {
                loadCount++;
            }
            else
            {
                StartCoroutine(LoadCsv(csv, CheckCsvComplete));
            }
        }
    }

    /// <summary>
    /// 加载csv文件
    /// </summary>
    /// <param name="csv"></param>
    /// <returns></returns>
    IEnumerator LoadCsv(Csv csv,Action callback)
    {

        WWW www = new WWW(csv.Url);

        yield return www;

        if (StringUtil.IsNull(www.error) && www.isDone)
        {
            // A file that downloads but fails to parse is tagged ACTION_SERVER, and a later retry
            // round starts it again with that action type.
            if (!CsvMgr.GetInstance().Parser(csv, www.text))
            {
                KXDebug.LogError(csv.CsvName + "导入失败");
                csv.CsvActionType = Csv.ACTION_SERVER;
            }

        }
        else
        {
            KXDebug.LogError("导入" + csv.Url + "失败");
        }

        if (www != null)
        {
            www.Dispose();
        }

        // The callback also runs after a failed request, so CheckCsvComplete counts every attempt.
        callback();
    }

    /// <summary>
    /// 检测版本号回调
    /// </summary>
    /// <param name="map">是否成功，是否服务器的需要更新，是否不需要更新</param>
    void CheckVersionCallback(Dictionary<string,object> map)
    {
        //判断当前请求是否成功
        bool isSuc = (bool) map["isSuc"];
        KXDebug.Log("callback result : 下载结果" + isSuc);

        if (isSuc)
        {

            bool isNeedUpdate = (bool)map["needUpdate"];

            foreach (KeyValuePair<string,object> entry in CsvMgr.GetInstance().CurrentVersion.files)
            {    
                Csv csv = new Csv(entry.Key);
                // With an update, each file takes its own action from its entry in the version
                // list, and that entry's value must be a map holding intNeedUpdate. Without an
                // update, every file takes the same action from the callback map.
                if (isNeedUpdate)
                {
                    Dictionary<string, object> items = (Dictionary<string, object>)entry.Value;
                    csv.CsvActionType = (int)items["intNeedUpdate"];
                }
                else
                {
                    csv.CsvActionType = (int)map["intNeedUpdate"];
                }
                CsvMgr.GetInstance().CsvFileArrayList.Add(csv);
                // Loads report back only after their request yields, so every file is in the list
                // before the first CheckCsvComplete compares loadCount with its count.
                StartCoroutine(LoadCsv(csv, CheckCsvComplete));
            }


            
        }
        else
        {
            KXDebug.LogError("进入游戏失败");
            Application.Quit();
        }

    }
    /// <summary>
    /// 解析csv
    /// </summary>
    void CheckCsvComplete()
    {
        // For example, with 10 files where 2 fail, the tenth callback finds loadCount 10 equal to
        // the list size and starts a retry. ReloadCsv sets loadCount to 8, and the two reloads
        // bring it back to 10.
        loadCount++;
        if (CsvMgr.GetInstance().checkAllCsvLoadComplete())
        {
            KXDebug.Log("load csv end : " + Time.time);

            // Game data loads only after all files have parsed, and before the final progress
            // fill.
            GameData.Singleton.LoadData();

            mIsCsvComplete = true;

            EndLoadingAnim();
        }
        else
        {
            if (loadCount == CsvMgr.GetInstance().CsvFileArrayList.Count)
            {
                ReloadCsv();
            }
        }
    }

    IEnumerator LoadAnimation(double progress,Action callback)
    {
        mIsLoading = true;

        if (mArmorLogoSprite != null)
        {
            while (true)
            {
                // Stops once the fill passes the target or reaches full. For example, a target of
                // 0.3 from empty takes about 31 steps of 0.01, and each step waits at least 0.01
                // seconds.
                if (mArmorLogoSprite.fillAmount >= 1 || mArmorLogoSprite.fillAmount > progress)
                {
                    break;
                }

                mArmorLogoSprite.fillAmount += 0.01f;

                yield return new WaitForSeconds(0.01f);
            }
        }


        // The callback also runs when the sprite is missing, so startup still completes without a
        // logo.
        if (callback != null)
        {
            callback();
            callback = null;
        }
    }

    void StartLoadingAnim()
    {
        if (mArmorLogoSprite != null)
        {
            //随机一个进度先读条，避免在csv完成前进度到100
            double progress = new System.Random().NextDouble();
            if (progress >= 1)
            {
                progress = 0.3d;
            }

            // Only this first fill leads to StartLoadingAnimCallback clearing mIsLoading. With no
            // sprite it never starts, so mIsLoading stays false and EndLoadingAnim goes ahead.
            StartCoroutine(LoadAnimation(progress, StartLoadingAnimCallback));
        }
    }
    void StartLoadingAnimCallback()
    {
        // If the CSVs finished while the first fill ran, EndLoadingAnim did nothing, so the final
        // fill to 1 starts here. Otherwise EndLoadingAnim starts it later.
        if (mIsCsvComplete)
        {
            StartCoroutine(LoadAnimation(1, Initialized));
        }

        mIsLoading = false;

    }

    void EndLoadingAnim()
    {
        if (mIsCsvComplete && !mIsLoading)
        {
            StartCoroutine(LoadAnimation(1, Initialized));
        }
    }
}
