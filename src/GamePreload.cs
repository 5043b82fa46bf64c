/*
 * Loads the battle's prefabs ahead of play. Load tasks (name, type) are queued, then executed all
 * at once or a batch per call while the scene polls SignalCheck; each makes an inactive instance
 * kept for FetchPreloadedItem. Preloaded bosses are listed in Bosss so their skill sets can be
 * read before play. A fetch with nothing preloaded loads a new instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePreload
{
    const int BatchSize = 4;

    private List<KeyValuePair<string, AssetsManager.ResType>> mTasks = new List<KeyValuePair<string, AssetsManager.ResType>>();
    private Dictionary<string, List<GameObject>> mPreloaded = new Dictionary<string, List<GameObject>>();
    private List<Aircraft> mBosss = new List<Aircraft>();

    public List<Aircraft> Bosss { get { return mBosss; } }

    public bool AllTaskFinished { get { return mTasks.Count == 0; } }

    public void Reset()
    {
        mTasks.Clear();
        mPreloaded.Clear();
        mBosss.Clear();
    }

    public void AddLoadTask(string name, AssetsManager.ResType type)
    {
        mTasks.Add(new KeyValuePair<string, AssetsManager.ResType>(name, type));
    }

    /// <summary>
    /// Queues the entries of Resources/PreloadList.txt, one "Type,name" per line.
    /// </summary>
    public void ReadPreloadListNPush()
    {
        TextAsset ta = Resources.Load("PreloadList") as TextAsset;
        if (ta == null)
            return;
        foreach (string raw in ta.text.Split('\n'))
        {
            string[] v = raw.Trim().Split(',');
            if (v.Length == 2)
                AddLoadTask(v[1], (AssetsManager.ResType)System.Enum.Parse(typeof(AssetsManager.ResType), v[0]));
        }
    }

    public void ExecuteTasks()
    {
        while (mTasks.Count > 0)
            ExecuteTask();
    }

    public void ExecuteTasksBatch()
    {
        for (int i = 0; i < BatchSize && mTasks.Count > 0; ++i)
            ExecuteTask();
    }

    private void ExecuteTask()
    {
        KeyValuePair<string, AssetsManager.ResType> t = mTasks[0];
        mTasks.RemoveAt(0);
        GameObject go = AssetsManager.Singleton.LoadGameObjectByResType(t.Key,
            AssetsManager.RestType2PathName(t.Value), t.Value);
        if (go == null)
            return;
        go.SetActive(false);
        GetList(t.Key, t.Value).Add(go);
        if (t.Value == AssetsManager.ResType.Boss)
        {
            Boss a = go.GetComponent<Boss>();
            if (a != null)
                mBosss.Add(a);
        }
    }

    /// <summary>
    /// An active instance of name: a preloaded one, else one loaded now (logged unless load says
    /// loading on demand is expected).
    /// </summary>
    public GameObject FetchPreloadedItem(string name, AssetsManager.ResType type, bool load = false)
    {
        List<GameObject> list = GetList(name, type);
        list.RemoveAll(g => g == null);
        if (list.Count > 0)
        {
            GameObject go = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            go.SetActive(true);
            return go;
        }
        if (!load)
            KXDebug.Log("未预加载： " + name);
        return AssetsManager.Singleton.LoadGameObjectByResType(name, AssetsManager.RestType2PathName(type), type);
    }

    private List<GameObject> GetList(string name, AssetsManager.ResType type)
    {
        string k = type + "/" + name;
        List<GameObject> list;
        if (!mPreloaded.TryGetValue(k, out list))
        {
            list = new List<GameObject>();
            mPreloaded.Add(k, list);
        }
        return list;
    }
}
