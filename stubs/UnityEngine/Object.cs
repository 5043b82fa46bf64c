// Stand-in for the Unity engine API (UnityEngine.Object): names, "== null" after destruction, Instantiate
// (hierarchy clone with in-hierarchy references remapped), Destroy, DontDestroyOnLoad, FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // Unity-style serialization checks use the Serializable/NonSerialized flags

namespace UnityEngine
{
    /// <summary>
    /// Imitates UnityEngine.Object: each instance gets an increasing id, and == treats a destroyed
    /// object like null. Instantiate clones a GameObject hierarchy, or the hierarchy holding a
    /// component, by creating fresh components. It then copies their serializable fields by
    /// reflection, remapping references into the cloned hierarchy to the copies, before the copy
    /// enters the scene. Other objects are shallow-copied. Destroy, DestroyImmediate and the
    /// finders hand off to EngineLoop or scan its scene objects.
    /// </summary>
    public class Object
    {
        static int sNextId;
        int mId = ++sNextId;
        string mName = "";
        internal bool mDestroyed;

        public virtual string name { get { return mName; } set { mName = value; } }
        public int GetInstanceID() { return mId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return mId; }
        public override bool Equals(object o)
        {
            if (o is Object ob) return this == ob;
            return o == null && mDestroyed;
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- Instantiate ----
        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneHierarchy(go, null);
            if (original is Component c) return CloneHierarchy(c.gameObject, c);
            Object copy = (Object)original.MemberwiseClone();
            copy.mId = ++sNextId;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Instantiate(original);
            Transform t = o is GameObject g ? g.transform : o is Component c ? c.transform : null;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }

        static Object CloneHierarchy(GameObject root, Component wanted)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneGameObject(root, null, map);
            copy.name = root.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, pair.Value, src.GetType(), map);
            EngineLoop.EnterScene(copy);
            return wanted != null ? (Object)map[wanted] : copy;
        }

        static GameObject CloneGameObject(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false);
            go.mActiveSelf = src.mActiveSelf;
            go.mLayer = src.mLayer;
            go.mTag = src.mTag;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.mLocalPosition = st.mLocalPosition; t.mLocalRotation = st.mLocalRotation; t.mLocalScale = st.mLocalScale;
            if (parent != null) { t.mParent = parent; parent.mChildren.Add(t); }
            foreach (Component c in src.mComponents)
            {
                if (c is Transform || c.mDestroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.mGameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).mEnabled = b.mEnabled;
                go.mComponents.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.mChildren) CloneGameObject(child.gameObject, t, map);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

        // Serialized state as Unity copies it: instance fields of serializable kinds (any access level, not
        // [NonSerialized], not readonly), declared below the engine's own Object/Component/Behaviour/MonoBehaviour.
        static FieldInfo[] FieldsOf(Type type)
        {
            lock (sFields)
            {
                if (sFields.TryGetValue(type, out FieldInfo[] fs)) return fs;
                var list = new List<FieldInfo>();
                // Private fields are copied as well as public ones. Unity's Instantiate copies
                // only public fields and those marked [SerializeField], leaving the others at
                // their defaults on the clone.
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                     && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && Serializable(f.FieldType)) list.Add(f);
                return sFields[type] = list.ToArray();
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t.IsAbstract || t.IsGenericType
                || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
            return t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(type)) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 7) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in list) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (t.Namespace == "UnityEngine" && t.IsValueType) return v;
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, t, map);
            return copy;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            // allowDestroyingAssets is ignored, so any object is destroyed. Unity refuses to
            // destroy an asset unless that flag is true.
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.mDontDestroy = true;
        }

        // ---- Find ----
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.mComponents)
                        if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineLoop.SceneObjects())
                if (go.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(go)) found.Add(go);
                    foreach (Component c in go.mComponents)
                        if (!c.mDestroyed && type.IsInstanceOfType(c)) found.Add(c);
                }
            return found.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            var r = new T[all.Length];
            for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
            return r;
        }
    }
}
