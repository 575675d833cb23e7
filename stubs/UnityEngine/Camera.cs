// Stand-in for Unity's UnityEngine.Camera: an orthographic camera mapping world and screen points.
namespace UnityEngine {
    /// <summary>
    /// Every camera here is orthographic and full-screen: Unity's perspective mode and viewport
    /// rect are ignored, and aspect is always screen width over height and cannot be set.
    /// </summary>
    public class Camera : Behaviour {
        public float orthographicSize = 1f;
        public int cullingMask = -1;

        public float aspect {
            get { return (float)Screen.width / Screen.height; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 local = transform.InverseTransformPoint(position);
            float pixels = Screen.height / (2f * orthographicSize);
            return new Vector3(Screen.width / 2f + local.x * pixels, Screen.height / 2f + local.y * pixels, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            float units = 2f * orthographicSize / Screen.height;
            var local = new Vector3((position.x - Screen.width / 2f) * units, (position.y - Screen.height / 2f) * units, position.z);
            return transform.TransformPoint(local);
        }

        public Ray ScreenPointToRay(Vector3 position) {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(origin, transform.rotation * new Vector3(0f, 0f, 1f));
        }
    }
}
