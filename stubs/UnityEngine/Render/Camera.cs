// Stand-in for Unity's Camera, Graphics.Blit and Gizmos: no rendering; image effects are called and blits recorded.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] RenderTexture m_TargetTexture;
        RenderTexture frame, screen;

        /// <summary>Where the image goes; null means the screen.</summary>
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>Once a frame (EngineHost.FrameEndHooks): OnRenderImage(src, dest) on the main camera's enabled scripts.</summary>
        internal static void RenderMainCamera()
        {
            Camera cam = main;
            if (cam == null) return;
            if (cam.frame == null) cam.frame = new RenderTexture(Screen.width, Screen.height, 24) { name = "Camera Image" };
            if (cam.screen == null) cam.screen = new RenderTexture(Screen.width, Screen.height, 0) { name = "Screen" };
            RenderTexture dest = cam.m_TargetTexture != null ? cam.m_TargetTexture : cam.screen;
            EngineHost.Send(cam.gameObject, "OnRenderImage", new object[] { cam.frame, dest }, false);
        }
    }

    public static class Graphics
    {
        /// <summary>dest takes src through mat: the stand-in records the material on dest.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat = null)
        {
            if (dest == null) return;
            dest.BlitMaterial = mat;
        }
    }

    /// <summary>Editor drawing aids: they draw nothing.</summary>
    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
