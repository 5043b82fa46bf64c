/*
 * Loads prefabs from Resources and keeps released instances in pools. An instance is named after
 * the resource name it was loaded under; DestroyGameObject deactivates it and keeps it under
 * (type, key), and the next load of that name pops it instead of instantiating again. Releases
 * with a delay wait in a task list run by UpdateTasks (once per frame by the running state).
 * A missing prefab gives null.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetsManager
{
    public enum ResType
    {
        Armor,
        Projectile,
        Pet,
        Aircraft,
        Boss,
        Item,
        Effect,
        UIObject,
    }

    class ReleaseTask
    {
        public GameObject mObject;
        public ResType mType;
        public string mKey;
        public float mTime;
    }

    static readonly AssetsManager msSingleton = new AssetsManager();

    public static AssetsManager Singleton
    {
        get { return msSingleton; }
    }

    private Dictionary<string, List<GameObject>> mPools = new Dictionary<string, List<GameObject>>();
    private List<ReleaseTask> mTasks = new List<ReleaseTask>();

    /// <summary>
    /// Resources folder of each type; projectiles and emitters sit in subfolders of theirs
    /// (Armor/, Pet/, Boss/, Enemy/).
    /// </summary>
    public static string RestType2PathName(ResType t)
    {
        switch (t)
        {
            case ResType.Armor: return "Prefabs/Armor";
            case ResType.Projectile: return "Prefabs/Projectiles";
            case ResType.Pet: return "Prefabs/Pet";
            case ResType.Aircraft: return "Prefabs/Aircraft";
            case ResType.Boss: return "Prefabs/Boss";
            case ResType.Item: return "Prefabs/Item";
            case ResType.Effect: return "Prefabs/Effect";
            default: return "Prefabs/UI";
        }
    }

    /// <summary>
    /// An active instance of path/name: from the pool when usePool and one is there, else newly
    /// instantiated. persistent keeps it across scene loads.
    /// </summary>
    public GameObject LoadGameObjectByResType(string name, string path, ResType type, bool usePool = true, bool persistent = false)
    {
        GameObject go = usePool ? FindNPopFromPool(name, type) : null;
        if (go == null)
        {
            go = LoadObjectFromPath(name, path, true);
            if (go == null)
                return null;
        }
        go.SetActive(true);
        if (persistent)
            Object.DontDestroyOnLoad(go);
        return go;
    }

    public GameObject LoadObjectFromPath(string name, ResType type, bool instantiate)
    {
        return LoadObjectFromPath(name, RestType2PathName(type), instantiate);
    }

    /// <summary>
    /// The prefab path/name itself, or a new instance of it named name.
    /// </summary>
    public GameObject LoadObjectFromPath(string name, string path, bool instantiate = true)
    {
        GameObject prefab = Resources.Load(path + "/" + name) as GameObject;
        if (prefab == null)
        {
            KXDebug.LogError("找不到资源： " + path + "/" + name);
            return null;
        }
        if (!instantiate)
            return prefab;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.name = name;
        return go;
    }

    /// <summary>
    /// Releases go into the pool of (type, key), at once or after delay seconds. keepTime is how
    /// long the caller expects the pooled copy to be needed; the pool keeps it until the scene ends.
    /// </summary>
    public void DestroyGameObject(GameObject go, ResType type, string key, float delay = 0, float keepTime = 0)
    {
        if (go == null)
            return;
        if (delay > 0)
        {
            ReleaseTask t = new ReleaseTask();
            t.mObject = go;
            t.mType = type;
            t.mKey = key;
            t.mTime = Time.time + delay;
            mTasks.Add(t);
            return;
        }
        go.SetActive(false);
        go.transform.parent = null;
        List<GameObject> pool = GetPool(key, type);
        if (!pool.Contains(go))
            pool.Add(go);
    }

    /// <summary>
    /// Takes an instance out of the pool (still inactive), or null. A pooled item registers with
    /// the scene again through its Awake.
    /// </summary>
    public GameObject FindNPopFromPool(string name, ResType type)
    {
        List<GameObject> pool = GetPool(name, type);
        pool.RemoveAll(g => g == null);
        if (pool.Count == 0)
            return null;
        GameObject go = pool[pool.Count - 1];
        pool.RemoveAt(pool.Count - 1);
        if (type == ResType.Item)
        {
            Item item = go.GetComponent<Item>();
            if (item != null)
                item.Awake();
        }
        return go;
    }

    public void UpdateTasks()
    {
        for (int i = 0; i < mTasks.Count; )
        {
            ReleaseTask t = mTasks[i];
            if (Time.time >= t.mTime)
            {
                mTasks.RemoveAt(i);
                DestroyGameObject(t.mObject, t.mType, t.mKey);
            }
            else
            {
                i++;
            }
        }
    }

    private List<GameObject> GetPool(string key, ResType type)
    {
        string k = type + "/" + key;
        List<GameObject> pool;
        if (!mPools.TryGetValue(k, out pool))
        {
            pool = new List<GameObject>();
            mPools.Add(k, pool);
        }
        return pool;
    }
}
