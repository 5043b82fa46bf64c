// Stand-in for the Unity engine API (Resources, ScriptableObject, TextAsset, Texture/Texture2D, Material, AudioClip, AudioSource,
// AudioListener): no rendering or sound. Resources.Load finds assets registered by code (host API
// Resources.Register) or files under Resources/ beside the build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class Resources
    {
        static readonly Dictionary<string, Object> sRegistered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> sFiles = new Dictionary<string, Object>();

        /// <summary>Host API: makes an asset built in code loadable by Load(path). A GameObject becomes a
        /// prefab: out of the scene, never updated; Instantiate clones it into the scene.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                Transform p = go.transform.mParent;
                if (p != null) { p.mChildren.Remove(go.transform); go.transform.mParent = null; }
                EngineLoop.LeaveScene(go);
            }
            sRegistered[path] = asset;
        }

        internal static void ClearRegistered() { sRegistered.Clear(); sFiles.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o;
            if (sRegistered.TryGetValue(path, out o)) return systemTypeInstance.IsInstanceOfType(o) ? o : null;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                if (!sFiles.TryGetValue(file, out o)) sFiles[file] = o = FromFile(file, Path.GetFileName(path));
                if (o != null && systemTypeInstance.IsInstanceOfType(o)) return o;
            }
            return null;
        }

        static Object FromFile(string file, string name)
        {
            byte[] data = File.ReadAllBytes(file);
            Object o;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt": case ".json": case ".bytes": case ".csv": case ".xml": o = new TextAsset(data); break;
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": o = Texture2D.FromImage(data); break;
                case ".wav": case ".ogg": case ".mp3": o = AudioClip.FromFile(data); break;
                default: return null;
            }
            o.name = name;
            return o;
        }

        /// <summary>
        /// Nothing is unloaded and files already read stay cached in sFiles, whereas Unity frees
        /// assets that are no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class TextAsset : Object
    {
        readonly byte[] mBytes;
        public TextAsset() { mBytes = new byte[0]; }
        internal TextAsset(byte[] bytes) { mBytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(mBytes); } }
        public byte[] bytes { get { return mBytes; } }
    }

    public class Texture : Object
    {
        internal int mWidth, mHeight;
        public virtual int width { get { return mWidth; } set { mWidth = value; } }
        public virtual int height { get { return mHeight; } set { mHeight = value; } }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { mWidth = width; mHeight = height; }

        // A blank texture of the image's size (PNG or JPEG header).
        internal static Texture2D FromImage(byte[] d)
        {
            if (d.Length > 24 && d[0] == 0x89 && d[1] == (byte)'P')
                return new Texture2D(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
            for (int i = 2; d.Length > 2 && d[0] == 0xFF && d[1] == 0xD8 && i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) break;
                byte m = d[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    return new Texture2D(d[i + 7] << 8 | d[i + 8], d[i + 5] << 8 | d[i + 6]);
                i += 2 + (d[i + 2] << 8 | d[i + 3]);
            }
            return new Texture2D(0, 0);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();
        public Material(Material source)
        {
            name = source.name; mainTexture = source.mainTexture; renderQueue = source.renderQueue; color = source.color;
            foreach (var p in source.mFloats) mFloats[p.Key] = p.Value;
        }
        public Material() { }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 2000;
        public Color color { get; set; } = Color.white;
        public void SetFloat(string propertyName, float value) { mFloats[propertyName] = value; }
        public float GetFloat(string propertyName) { float v; return mFloats.TryGetValue(propertyName, out v) ? v : 0f; }
    }

    public sealed class AudioClip : Object
    {
        internal float mLength;
        public float length { get { return mLength; } }

        // Length from the file's header (WAV byte rate, Ogg Vorbis sample rate and last granule); 0 otherwise.
        internal static AudioClip FromFile(byte[] d)
        {
            var clip = new AudioClip();
            string head = d.Length >= 4 ? Encoding.ASCII.GetString(d, 0, 4) : "";
            if (head == "RIFF")
            {
                int rate = 0;
                for (int i = 12; i + 8 <= d.Length;)
                {
                    string id = Encoding.ASCII.GetString(d, i, 4);
                    int size = BitConverter.ToInt32(d, i + 4);
                    if (id == "fmt " && i + 16 <= d.Length) rate = BitConverter.ToInt32(d, i + 16);
                    if (id == "data" && rate > 0) { clip.mLength = (float)size / rate; break; }
                    i += 8 + size + (size & 1);
                }
            }
            else if (head == "OggS" && d.Length > 44)
            {
                int rate = BitConverter.ToInt32(d, 40);
                for (int i = d.Length - 14; i >= 0; i--)
                    if (d[i] == 'O' && d[i + 1] == 'g' && d[i + 2] == 'g' && d[i + 3] == 'S')
                    {
                        if (rate > 0) clip.mLength = (float)BitConverter.ToInt64(d, i + 6) / rate;
                        break;
                    }
            }
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        bool mPlaying;
        float mStart;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>True from Play until the clip's length has passed (always while looping) or Stop.</summary>
        public bool isPlaying
        {
            // Pitch is not considered here, so a clip at pitch 2 counts as playing for its full
            // length, while in Unity that playback ends in half the time.
            get { return mPlaying && clip != null && (loop || Time.time - mStart < clip.length); }
        }
        public void Play() { mPlaying = clip != null; mStart = Time.time; }
        public void Stop() { mPlaying = false; }
        /// <summary>
        /// Pause acts exactly like Stop in this stub, and a later Play starts the timing again from
        /// Time.time, whereas Unity keeps the playback position so that UnPause can resume it.
        /// </summary>
        public void Pause() { mPlaying = false; }
        /// <summary>
        /// Both PlayOneShot overloads ignore their clip in this stub, unlike Unity, which plays the
        /// clip once alongside the current one.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public sealed class AudioListener : Behaviour
    {
        /// <summary>
        /// This flag is only stored in the stub, while in Unity setting it pauses the game's audio.
        /// </summary>
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }
}
