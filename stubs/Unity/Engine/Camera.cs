// Stand-in for UnityEngine.Camera (Unity engine, not available here): real projection maths, renders nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> created = new List<Camera>();

        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public float depth;
        public int cullingMask = -1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        public Camera()
        {
            created.Add(this);
        }

        // Enabled cameras on active objects, in depth order, as Unity lists them.
        public static Camera[] allCameras
        {
            get
            {
                created.RemoveAll(c => c == null);
                return created.Where(c => c.enabled && PlayerLoop.IsLive(c.gameObject)).OrderBy(c => c.depth).ToArray();
            }
        }

        public static int allCamerasCount
        {
            get { return allCameras.Length; }
        }

        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        public float aspect
        {
            get
            {
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
        }

        // Screen pixels from the camera's bottom-left corner; z is the distance in front of the camera in world units.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 view = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographic ? orthographicSize : view.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float ndcX = view.x / (halfHeight * aspect);
            float ndcY = view.y / halfHeight;
            Rect r = pixelRect;
            return new Vector3(r.x + (ndcX + 1f) * 0.5f * r.width, r.y + (ndcY + 1f) * 0.5f * r.height, view.z);
        }

        // What the screen shows: cameras draw nothing, so the top camera's clear colour (black with none).
        internal static Color ScreenColor
        {
            get
            {
                Camera top = allCameras.LastOrDefault(c => c.targetTexture == null);
                return top != null ? top.backgroundColor : new Color(0f, 0f, 0f, 1f);
            }
        }

        // Nothing is drawn: the target is left cleared to the background colour, which is all ReadPixels can give back.
        public void Render()
        {
            if (targetTexture != null)
            {
                targetTexture.color = backgroundColor;
            }
        }
    }
}
