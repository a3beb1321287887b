// Stand-in for UnityEngine.Camera, written from the callers in src/: it renders nothing, but projects
// between world, viewport and screen from its transform and Screen as Unity does (the camera looks
// along its local +Z; its view matrix flips Z, as OpenGL's does).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        [SerializeField] float? aspectField;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        // The normalized viewport rect on the screen (or on the target texture).
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
        Rect PixelRect => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight);
        public int pixelWidth => Mathf.RoundToInt(PixelRect.width);
        public int pixelHeight => Mathf.RoundToInt(PixelRect.height);
        // Follows the pixel rect until set.
        public float aspect
        {
            get => aspectField ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight);
            set => aspectField = value;
        }

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main => AllEnabled().FirstOrDefault(c => c.CompareTag("MainCamera"));
        static IEnumerable<Camera> AllEnabled()
            => GameObject.all.Where(g => g && g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled);

        // Nothing is drawn.
        public void Render() { }

        // The transform's pose without its scale, Z flipped.
        Matrix4x4 CameraToWorld => Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f));
        public Matrix4x4 worldToCameraMatrix => CameraToWorld.inverse;
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float h = orthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
        }

        // Viewport: (0,0) bottom left to (1,1) top right of the camera's rect; z is the distance in
        // front of the camera, in world units.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(v);
            return new Vector3(ndc.x * 0.5f + 0.5f, ndc.y * 0.5f + 0.5f, -v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
            => CameraToWorld.MultiplyPoint3x4(ViewportToCamera(position.x, position.y, position.z));
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = PixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = PixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        // The ray starts on the near plane: from the camera through the point when perspective,
        // along the view direction when orthographic.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.rotation * Vector3.forward : near - transform.position;
            return new Ray(near, dir);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        // The point at viewport (x, y), distance d in front of the camera, in camera space (-Z forward).
        Vector3 ViewportToCamera(float x, float y, float d)
        {
            float halfH = orthographic ? orthographicSize : d * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * aspect;
            return new Vector3((x * 2f - 1f) * halfW, (y * 2f - 1f) * halfH, -d);
        }
    }
}
