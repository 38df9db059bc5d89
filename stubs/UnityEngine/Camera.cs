// Stand-in for the Unity engine's Camera: it renders nothing, and maps between world, viewport and screen for real.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = Color.black;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool allowDynamicResolution { get; set; }
        public bool useOcclusionCulling { get; set; }
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Width and height come from the screen and rect alone, even when targetTexture is set,
        /// unlike Unity, where a camera with a target texture takes its pixel size from that
        /// texture.
        /// </summary>
        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        /// <summary>
        /// With no enabled camera tagged MainCamera, this stub falls back to any enabled camera,
        /// unlike Unity, which gives null in that case.
        /// </summary>
        public static Camera main =>
            FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"))
            ?? FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        /// <summary>
        /// Always the same as main in this stub, unlike Unity, where current is the camera
        /// rendering at that moment and is null outside rendering.
        /// </summary>
        public static Camera current => main;

        public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();

        // Half the view's height at a distance along the view axis.
        private float HalfHeight(float distance) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = transform.InverseTransformPoint(position);
            Vector3 s = transform.lossyScale;
            v = new Vector3(v.x * s.x, v.y * s.y, v.z * s.z);
            float h = HalfHeight(v.z);
            if (Mathf.Abs(h) < 1e-6f) h = 1e-6f;
            return new Vector3(v.x / (h * aspect) * 0.5f + 0.5f, v.y / h * 0.5f + 0.5f, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z);
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(pixelWidth > 0 ? p.x / pixelWidth : 0f, pixelHeight > 0 ? p.y / pixelHeight : 0f, p.z);

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
                return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        /// <summary>
        /// Empty in this stub, unlike Unity, which renders the camera's view into its target.
        /// </summary>
        public void Render() { }
    }
}
