// Stand-in for UnityEngine (cameras): Camera.
namespace UnityEngine
{
    /// <summary>Renders nothing; keeps its settings and does the projection math of a perspective camera.</summary>
    public class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera"; failing that, the first
        /// enabled camera on an active object.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (cam == null || !cam.enabled || cam.gameObject == null || !cam.gameObject.activeInHierarchy) continue;
                    if (cam.CompareTag("MainCamera")) return cam;
                    if (first == null) first = cam;
                }
                return first;
            }
        }

        private float Aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        private float TanHalfFov => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>The ray from the near plane through a screen pixel.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f;
            float ny = Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f;
            var local = new Vector3(nx * TanHalfFov * Aspect, ny * TanHalfFov, 1f);
            Vector3 dir = transform.rotation * local.normalized;
            Vector3 origin = transform.position + transform.rotation * (local * nearClipPlane);
            return new Ray(origin, dir);
        }

        /// <summary>Screen pixel (x, y) of a world point, z = its depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Mathf.Approximately(local.z, 0f)) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            float nx = local.x / (local.z * TanHalfFov * Aspect);
            float ny = local.y / (local.z * TanHalfFov);
            return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, local.z);
        }

        /// <summary>The world point at viewport (x, y) in 0..1 and distance z in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float nx = position.x * 2f - 1f;
            float ny = position.y * 2f - 1f;
            var local = new Vector3(nx * TanHalfFov * Aspect * position.z, ny * TanHalfFov * position.z, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
