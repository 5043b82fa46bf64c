// Stand-in for the Unity engine API (the player loop; host API, not Unity's): keeps the scene's objects and
// runs frames -- Awake/OnEnable at creation, Start, Update, coroutines, Invokes, LateUpdate, rigidbody motion,
// trigger messages (Unity's rule: a trigger and a rigidbody in the pair),
// destroys, level loads with OnLevelWasLoaded. Exceptions in scripts are logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Builds the named scene (called by Application.LoadLevel/LoadLevelAsync after the old scene's
        /// roots are gone). Awake/OnEnable of what it creates run when it returns, as after a scene load.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        static readonly List<GameObject> sObjects = new List<GameObject>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> sInvokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
        static Dictionary<long, KeyValuePair<Collider, Collider>> sContacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        static string sPendingLevel;
        static AsyncOperation sPendingOp;
        static int sDefer;
        static bool sInStep, sQuitSent;

        sealed class InvokeEntry { public MonoBehaviour owner; public string name; public float at, rate; public bool dead; }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            sInStep = true;
            Time.Advance(dt);
            Input.BeginFrame();
            try
            {
                List<MonoBehaviour> live = LiveBehaviours();
                foreach (MonoBehaviour mb in live)
                    if (!mb.mStarted && mb.mEnabledSent) { mb.mStarted = true; Send(mb, "Start", null, false); }
                foreach (MonoBehaviour mb in live)
                    if (mb.mStarted && mb.mEnabledSent) Send(mb, "Update", null, false);
                RunCoroutines();
                RunInvokes();
                foreach (MonoBehaviour mb in LiveBehaviours())
                    if (mb.mStarted && mb.mEnabledSent) Send(mb, "LateUpdate", null, false);
                // No FixedUpdate message is ever sent. Rigidbodies move once per frame by the
                // whole frame's deltaTime, after LateUpdate, whereas Unity steps physics on a
                // fixed timestep ahead of Update.
                Physics.Move(Time.deltaTime);
                // Only OnTriggerEnter and OnTriggerExit come from here. Unity also sends
                // OnTriggerStay while a pair keeps touching, and OnCollisionEnter/Stay/Exit for
                // pairs with no trigger; this loop sends none of those.
                RunTriggers();
                RunDestroys();
                if (QuitRequested) SendQuit();
                RunLevelLoad();
                sObjects.RemoveAll(g =>
                {
                    bool gone = g.mDestroyed || !g.mInScene;
                    if (gone) g.mListed = false;
                    return gone;
                });
            }
            finally
            {
                sInStep = false;
                Input.EndFrame();
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every live script (the host's pause/resume).</summary>
        public static void Pause(bool paused) { Broadcast(SceneObjects(), "OnApplicationPause", paused); }

        /// <summary>Forgets everything: scene objects (no messages), coroutines, time, PlayerPrefs cache,
        /// registered resources, input, pending loads.</summary>
        public static void Reset()
        {
            foreach (GameObject go in sObjects)
            {
                go.mDestroyed = true; go.mInScene = false; go.mListed = false;
                foreach (Component c in go.mComponents) { c.mDestroyed = true; c.mLive = false; }
            }
            sObjects.Clear(); sCoroutines.Clear(); sInvokes.Clear(); sDestroys.Clear(); sContacts.Clear();
            sPendingLevel = null; sPendingOp = null; sDefer = 0; sInStep = false;
            QuitRequested = false; sQuitSent = false;
            Time.Reset();
            PlayerPrefs.ClearCache();
            Resources.ClearRegistered();
            Input.Reset();
            Application.ResetLevel();
            AudioListener.pause = false;
        }

        // ---- scene bookkeeping ----
        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < sObjects.Count; i++)
            {
                GameObject g = sObjects[i];
                if (!g.mDestroyed && g.mInScene) yield return g;
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var r = new List<MonoBehaviour>();
            foreach (GameObject g in SceneObjects())
                foreach (Component c in g.mComponents)
                    if (c is MonoBehaviour mb && mb.mLive && !mb.mDestroyed) r.Add(mb);
            return r;
        }

        internal static void EnterScene(GameObject go)
        {
            Walk(go, g =>
            {
                g.mInScene = true;
                if (!g.mListed) { g.mListed = true; sObjects.Add(g); }
            });
            Refresh(go.transform.root.gameObject);
        }

        internal static void LeaveScene(GameObject go)
        {
            Walk(go, g =>
            {
                g.mInScene = false;
                foreach (Component c in g.mComponents) { c.mLive = false; c.mEnabledSent = false; }
            });
        }

        static void Walk(GameObject go, Action<GameObject> a)
        {
            a(go);
            foreach (Transform c in go.transform.mChildren.ToArray()) Walk(c.gameObject, a);
        }

        /// <summary>Brings each component's state in line with its object: Awake once when it first becomes
        /// active in the scene, OnEnable/OnDisable as (active and enabled) changes.</summary>
        internal static void Refresh(GameObject go)
        {
            if (sDefer > 0 || go.mDestroyed || go.mDying) return;
            foreach (Component c in go.mComponents.ToArray()) Refresh(c);
            foreach (Transform t in go.transform.mChildren.ToArray()) Refresh(t.gameObject);
        }

        internal static void Refresh(Component c)
        {
            GameObject go = c.mGameObject;
            if (sDefer > 0 || c.mDestroyed || c.mAwaking || go.mDestroyed || go.mDying) return;
            bool live = go.mInScene && go.activeInHierarchy;
            if (live && !c.mAwake && c is MonoBehaviour)
            {
                c.mAwake = true; c.mLive = true; c.mAwaking = true;
                try { Send((MonoBehaviour)c, "Awake", null, false); }
                finally { c.mAwaking = false; }
                if (c.mDestroyed || go.mDestroyed || go.mDying) return;
                live = go.mInScene && go.activeInHierarchy;
            }
            c.mLive = live;
            bool enable = live && (!(c is Behaviour b) || b.mEnabled);
            if (enable != c.mEnabledSent)
            {
                c.mEnabledSent = enable;
                if (c is MonoBehaviour mb) Send(mb, enable ? "OnEnable" : "OnDisable", null, false);
            }
            if (!live && c is MonoBehaviour m) StopCoroutines(m, x => true);
        }

        // ---- messages ----
        sealed class Message { public MethodInfo Method; public Type Param; }
        static readonly Dictionary<(Type, string), Message[]> sMethods = new Dictionary<(Type, string), Message[]>();
        static readonly object[] sNoArgs = new object[0];

        static Message[] MethodsOf(Type type, string name)
        {
            Message[] ms;
            if (sMethods.TryGetValue((type, name), out ms)) return ms;
            var list = new List<Message>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == name && ps.Length <= 1 && !m.IsGenericMethodDefinition)
                        list.Add(new Message { Method = m, Param = ps.Length == 1 ? ps[0].ParameterType : null });
                }
            return sMethods[(type, name)] = list.ToArray();
        }

        /// <summary>Calls the script's method of that name (any access level, base types too) with value when it
        /// takes one argument; returns what it returned. Exceptions are logged.</summary>
        internal static object Call(MonoBehaviour target, string name, object value)
        {
            Message pick = null;
            foreach (Message m in MethodsOf(target.GetType(), name))
            {
                if (m.Param != null && (value == null ? !m.Param.IsValueType : m.Param.IsInstanceOfType(value))) { pick = m; break; }
                if (m.Param == null && pick == null) pick = m;
            }
            if (pick == null) return null;
            try
            {
                return pick.Method.Invoke(target, pick.Param != null ? new[] { value } : sNoArgs);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Send(MonoBehaviour target, string name, object value, bool viaSendMessage)
        {
            if (MethodsOf(target.GetType(), name).Length == 0) return;
            // Any message whose method returns an IEnumerator is started as a coroutine, Update
            // and LateUpdate included, so such an Update starts a new coroutine every frame. Unity
            // refuses Update as a coroutine and logs an error.
            if (Call(target, name, value) is IEnumerator routine) StartCoroutine(target, routine, null);
        }

        static void Broadcast(IEnumerable<GameObject> objects, string name, object value)
        {
            var targets = new List<MonoBehaviour>();
            foreach (GameObject g in objects)
                foreach (Component c in g.mComponents)
                    if (c is MonoBehaviour mb && mb.mLive && !mb.mDestroyed) targets.Add(mb);
            foreach (MonoBehaviour mb in targets) if (!mb.mDestroyed) Send(mb, name, value, false);
        }

        static void SendQuit()
        {
            if (sQuitSent) return;
            sQuitSent = true;
            Broadcast(new List<GameObject>(SceneObjects()), "OnApplicationQuit", null);
        }

        internal static void QuitCalled()
        {
            QuitRequested = true;
            if (!sInStep) SendQuit();
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            var co = new Coroutine { mOwner = owner, mRoot = routine, mMethod = method };
            if (!owner.mLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.mDone = true;
                return co;
            }
            co.mStack.Push(routine);
            sCoroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.mDone)
            {
                IEnumerator top = co.mStack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.mDone = true; return; }
                if (co.mDone) return;
                if (!more)
                {
                    co.mStack.Pop();
                    if (co.mStack.Count == 0) co.mDone = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.mStack.Push(nested); continue; }
                co.mWait = y;
                // Every yielded value other than a WWW, AsyncOperation, Coroutine or
                // WaitForSeconds just waits for the next frame's coroutine pass. Unity gives
                // WaitForEndOfFrame (end of the same frame) and WaitForFixedUpdate (after the next
                // physics step) their own timing.
                co.mReadyFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) co.mResumeAt = Time.time + w.mSeconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.mWait;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine c) return c.mDone;
            if (Time.frameCount < co.mReadyFrame) return false;
            return !(w is WaitForSeconds) || Time.time >= co.mResumeAt;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (co.mDone) continue;
                if (co.mOwner.mDestroyed || !co.mOwner.mLive) { co.mDone = true; continue; }
                if (Ready(co)) Advance(co);
            }
            sCoroutines.RemoveAll(c => c.mDone);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in sCoroutines)
                if (co.mOwner == (object)owner && which(co)) co.mDone = true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            sInvokes.Add(new InvokeEntry { owner = owner, name = name, at = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in sInvokes)
                if (e.owner == (object)owner && (name == null || e.name == name)) e.dead = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in sInvokes)
                if (!e.dead && e.owner == (object)owner && (name == null || e.name == name)) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in sInvokes.ToArray())
            {
                if (e.dead || Time.time < e.at) continue;
                if (e.owner.mDestroyed) { e.dead = true; continue; }
                if (e.rate > 0f) e.at += e.rate; else e.dead = true;
                Send(e.owner, e.name, null, false);
            }
            sInvokes.RemoveAll(e => e.dead);
        }

        // ---- triggers ----
        sealed class Shape { public Collider col; public Bounds bounds; public bool body; }

        // As in Unity, a pair reports trigger contacts when one of the two is a trigger and one of the two
        // has a Rigidbody (on its object or a parent).
        static void RunTriggers()
        {
            var cols = new List<Shape>();
            foreach (GameObject g in SceneObjects())
                if (g.activeInHierarchy)
                    foreach (Component c in g.mComponents)
                        if (c is Collider col && col.mEnabled && !col.mDestroyed)
                            cols.Add(new Shape { col = col, bounds = col.bounds, body = col.attachedRigidbody != null });
            cols.Sort((a, b) => a.bounds.min.x.CompareTo(b.bounds.min.x));
            var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < cols.Count; i++)
            {
                Shape si = cols[i];
                float maxX = si.bounds.max.x;
                for (int j = i + 1; j < cols.Count && cols[j].bounds.min.x <= maxX; j++)
                {
                    Shape sj = cols[j];
                    Collider a = si.col, b = sj.col;
                    if (!(a.isTrigger || b.isTrigger) || !(si.body || sj.body) || a.gameObject == b.gameObject
                        || !Physics.Overlap(a, si.bounds, b, sj.bounds)) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
                    now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new KeyValuePair<Collider, Collider>(a, b);
                }
            }
            Dictionary<long, KeyValuePair<Collider, Collider>> before = sContacts;
            sContacts = now;
            foreach (var p in now)
                if (!before.ContainsKey(p.Key)) TriggerPair(p.Value, "OnTriggerEnter");
            foreach (var p in before)
                if (!now.ContainsKey(p.Key) && p.Value.Key && p.Value.Value && p.Value.Key.enabled && p.Value.Value.enabled
                    && p.Value.Key.gameObject.activeInHierarchy && p.Value.Value.gameObject.activeInHierarchy)
                    TriggerPair(p.Value, "OnTriggerExit");
        }

        static void TriggerPair(KeyValuePair<Collider, Collider> p, string message)
        {
            SendTo(p.Key.gameObject, message, p.Value);
            SendTo(p.Value.gameObject, message, p.Key);
        }

        static void SendTo(GameObject g, string message, object value)
        {
            if (!g) return;
            foreach (Component c in g.mComponents.ToArray())
                if (c is MonoBehaviour mb && mb.mLive && !mb.mDestroyed) Send(mb, message, value, false);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            sDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            var due = new List<Object>();
            sDestroys.RemoveAll(p =>
            {
                if (Time.time < p.Value) return false;
                due.Add(p.Key);
                return true;
            });
            foreach (Object o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.mDestroyed) return;
            if (obj is GameObject go) { DestroyGameObject(go); return; }
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.mEnabledSent) { mb.mEnabledSent = false; Send(mb, "OnDisable", null, false); }
                    if (mb.mAwake) Send(mb, "OnDestroy", null, false);
                    StopCoroutines(mb, x => true);
                    CancelInvoke(mb, null);
                }
                c.mDestroyed = true; c.mLive = false;
                c.gameObject.mComponents.Remove(c);
                return;
            }
            obj.mDestroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.mDying) return;
            var all = new List<GameObject>();
            Walk(go, g => { g.mDying = true; all.Add(g); });
            foreach (GameObject g in all)
                foreach (Component c in g.mComponents.ToArray())
                    if (c is MonoBehaviour mb && mb.mEnabledSent && !mb.mDestroyed) { mb.mEnabledSent = false; Send(mb, "OnDisable", null, false); }
            foreach (GameObject g in all)
                foreach (Component c in g.mComponents.ToArray())
                    if (c is MonoBehaviour mb && mb.mAwake && !mb.mDestroyed) Send(mb, "OnDestroy", null, false);
            Transform p = go.transform.mParent;
            if (p != null) p.mChildren.Remove(go.transform);
            foreach (GameObject g in all)
            {
                g.mDestroyed = true;
                foreach (Component c in g.mComponents) { c.mDestroyed = true; c.mLive = false; }
            }
        }

        // ---- level loading ----
        internal static void RequestLoad(string name, AsyncOperation op)
        {
            sPendingLevel = name;
            sPendingOp = op;
        }

        static void RunLevelLoad()
        {
            if (sPendingLevel == null) return;
            AsyncOperation op = sPendingOp;
            if (op != null && op.mFramesLeft > 0) { op.mFramesLeft--; op.mProgress = 0.9f; return; }
            string name = sPendingLevel;
            sPendingLevel = null; sPendingOp = null;
            var survivors = new List<GameObject>();
            foreach (GameObject g in new List<GameObject>(SceneObjects()))
            {
                if (g.transform.mParent != null || g.mDestroyed) continue;
                if (g.mDontDestroy) survivors.Add(g); else DestroyGameObject(g);
            }
            int index = Application.SetLoadedLevel(name);
            Time.LevelLoaded();
            sDefer++;
            try { if (SceneBuilder != null) SceneBuilder(name); }
            catch (Exception e) { Debug.LogException(e); }
            finally { sDefer--; }
            foreach (GameObject g in new List<GameObject>(SceneObjects()))
                if (g.transform.mParent == null) Refresh(g);
            if (op != null) { op.mProgress = 1f; op.mDone = true; }
            var targets = new List<GameObject>();
            foreach (GameObject s in survivors) if (s) Walk(s, targets.Add);
            // OnLevelWasLoaded reaches only the objects kept by DontDestroyOnLoad and their
            // children. Unity also sends it to the scripts of the newly loaded scene, after their
            // Awake and OnEnable and before Start.
            Broadcast(targets, "OnLevelWasLoaded", index);
        }
    }
}
