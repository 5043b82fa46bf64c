// Stand-in for the Unity engine API (Renderer, LineRenderer, ParticleSystem): nothing is drawn; they keep
// the values the scripts set.
namespace UnityEngine
{
    public class Renderer : Component
    {
        internal bool mEnabled = true;
        Material[] mMaterials = new Material[0];
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        public int sortingOrder { get; set; }
        public Material sharedMaterial
        {
            get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
            set { if (mMaterials.Length == 0) mMaterials = new Material[1]; mMaterials[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])mMaterials.Clone(); } set { mMaterials = (Material[])value.Clone(); } }
        /// <summary>As in Unity, the renderer's own copies of its shared materials (one made if none).</summary>
        public Material material
        {
            get { return materials[0]; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get
            {
                if (mMaterials.Length == 0) mMaterials = new[] { new Material() };
                for (int i = 0; i < mMaterials.Length; i++)
                    if (mMaterials[i] == null) mMaterials[i] = new Material();
                    else if (!mMaterials[i].name.EndsWith(" (Instance)"))
                        mMaterials[i] = new Material(mMaterials[i]) { name = mMaterials[i].name + " (Instance)" };
                return (Material[])mMaterials.Clone();
            }
            set { mMaterials = (Material[])value.Clone(); }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] mPositions = new Vector3[2];
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; private set; } = 1f;
        public float endWidth { get; private set; } = 1f;
        public int positionCount { get { return mPositions.Length; } }
        public void SetVertexCount(int count) { System.Array.Resize(ref mPositions, count); }
        public void SetPosition(int index, Vector3 position) { mPositions[index] = position; }
        public Vector3 GetPosition(int index) { return mPositions[index]; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        /// <summary>
        /// The colours are dropped in this stub, unlike Unity, where SetColors sets the line's
        /// start and end colours.
        /// </summary>
        public void SetColors(Color start, Color end) { }
    }

    public sealed class ParticleSystem : Component
    {
        bool mPlaying;
        float mStart;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        /// <summary>True from Play until duration + startLifetime has passed (always when looping) or Stop.</summary>
        public bool isPlaying { get { return mPlaying && (loop || Time.time - mStart < duration + startLifetime); } }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            mPlaying = true; mStart = Time.time;
            if (withChildren)
                foreach (Transform c in transform)
                {
                    ParticleSystem ps = c.GetComponent<ParticleSystem>();
                    if (ps != null) ps.Play(true);
                }
        }
        public void Stop() { mPlaying = false; }
        public void Clear() { }
    }
}
