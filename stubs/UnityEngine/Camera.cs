// Stand-in for UnityEngine.Camera: a perspective camera's projection maths over the headless screen size (nothing is rendered).
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>
        /// The aspect always comes from the screen size, even when targetTexture is set; Unity uses
        /// the texture's size for a camera that renders into one.
        /// </summary>
        float Aspect => (float)Screen.width / Screen.height;
        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Mathf.Abs(local.z) < 1e-6f) return new Vector3(0.5f, 0.5f, local.z);
            float x = local.x / (local.z * TanHalf * Aspect), y = local.y / (local.z * TanHalf);
            return new Vector3(x * 0.5f + 0.5f, y * 0.5f + 0.5f, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float x = (position.x - 0.5f) * 2f * position.z * TanHalf * Aspect, y = (position.y - 0.5f) * 2f * position.z * TanHalf;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { var v = WorldToViewportPoint(position); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
    }
}
