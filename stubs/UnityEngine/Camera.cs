// Stand-in for UnityEngine.Camera: keeps its settings and projects points for real from its transform, projection and the Screen size; renders nothing (Render() only sends OnPreRender/OnPostRender to the camera's scripts).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        float _aspect = -1f;

        public static Camera main => ((Camera[])FindObjectsOfType(typeof(Camera))).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        /// <summary>
        /// Unity has no Camera.mainCamera; here it is the same as main.
        /// </summary>
        public static Camera mainCamera => main;

        Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }
        public float aspect
        {
            get { Rect r = pixelRect; return _aspect > 0 ? _aspect : r.height > 0 ? r.width / r.height : 1f; }
            // A positive value holds, with no ResetAspect as in Unity; zero or less goes back to
            // the pixel ratio.
            set => _aspect = value;
        }

        public void Render()
        {
            SendMessage("OnPreRender", SendMessageOptions.DontRequireReceiver);
            SendMessage("OnPostRender", SendMessageOptions.DontRequireReceiver);
        }

        float HalfHeight(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hh = HalfHeight(l.z);
            if (hh == 0) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(0.5f + l.x / (2 * hh * aspect), 0.5f + l.y / (2 * hh), l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeight(v.z);
            Vector3 l = new Vector3((v.x - 0.5f) * 2 * hh * aspect, (v.y - 0.5f) * 2 * hh, v.z);
            return transform.position + transform.rotation * l;
        }

        Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
    }
}
