// Stand-in for the Unity engine API (Camera): nothing is drawn; the projection maths (orthographic and
// perspective) from the camera's transform, rect and the Screen size. Camera.main = the first enabled,
// active camera tagged "MainCamera".
using System;

namespace UnityEngine
{
    /// <summary>
    /// Maps points between world, viewport and screen space using the camera's transform, its
    /// normalised rect scaled by the Screen size, and either the orthographic size or a field of
    /// view taken at the point's depth; the screen-space and ray methods build on the viewport
    /// conversions. Unlike Unity, nothing is rendered, so cullingMask, depth and backgroundColor
    /// are only stored.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        float mAspect = -1f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public Color backgroundColor { get; set; }

        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
        }
        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }
        public float aspect
        {
            get { Rect p = pixelRect; return mAspect > 0f ? mAspect : p.height > 0f ? p.width / p.height : 1f; }
            set { mAspect = value; }
        }
        public void ResetAspect() { mAspect = -1f; }

        public static Camera main
        {
            get
            {
                foreach (GameObject g in EngineLoop.SceneObjects())
                    if (g.mTag == "MainCamera" && g.activeInHierarchy)
                        foreach (Component c in g.mComponents)
                            if (c is Camera cam && cam.mEnabled && !cam.mDestroyed) return cam;
                return null;
            }
        }

        // Half extents of the view at depth z.
        void Half(float z, out float hw, out float hh)
        {
            hh = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            hw = hh * aspect;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 v = Quaternion.Inverse(t.rotation) * (position - t.position);
            float hw, hh;
            Half(v.z, out hw, out hh);
            return new Vector3(hw == 0f ? 0.5f : (v.x / hw + 1f) * 0.5f, hh == 0f ? 0.5f : (v.y / hh + 1f) * 0.5f, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float hw, hh;
            Half(p.z, out hw, out hh);
            Transform t = transform;
            return t.position + t.rotation * new Vector3((p.x * 2f - 1f) * hw, (p.y * 2f - 1f) * hh, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (p.x - r.x) / r.width, r.height == 0f ? 0f : (p.y - r.y) / r.height, p.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }
}
