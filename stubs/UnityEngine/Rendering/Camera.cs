// Stand-in for UnityEngine Camera, RectTransformUtility and Canvas (nothing is rendered).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject target in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = target.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A ray from the camera's position through a viewport point ((0.5, 0.5) is straight forward).
        /// </summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((position.x * 2f - 1f) * tan * Aspect, (position.y * 2f - 1f) * tan, 1f);
            return new Ray(transform.position, (transform.rotation * local).normalized);
        }

        // The view's width over its height: the screen's (16:9 by default).
        internal static float Aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point (pixels from the bottom left) where cam sees worldPoint; with no camera, its x and y.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 local = Quaternion.Inverse(cam.transform.rotation) * (worldPoint - cam.transform.position);
            float tan = Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2((local.x / (local.z * tan * Camera.Aspect) * 0.5f + 0.5f) * Screen.width, (local.y / (local.z * tan) * 0.5f + 0.5f) * Screen.height);
        }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
        public Camera worldCamera;
    }
}
