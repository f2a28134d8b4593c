// Stand-in for the Unity engine (UnityEngine): Camera with real perspective and orthographic projection
// onto the screen (Screen.width x Screen.height); nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Camera() => Registry<Camera>.Add(this);

        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main => Registry<Camera>.Active().Find(c => c.enabled && c.CompareTag("MainCamera"));

        float Aspect => (float)Screen.width / Screen.height;

        // Half the view's height at distance z (world units) along the camera's forward.
        float HalfHeight(float z) => orthographic ? orthographicSize : z * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>x, y in 0..1 across the view; z = distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(p.z);
            return new Vector3(0.5f + p.x / (h * Aspect) * 0.5f, 0.5f + p.y / h * 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        /// <summary>The world point under screen pixel (x, y) at distance z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var p = new Vector3((position.x / Screen.width * 2f - 1f) * h * Aspect, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * p;
        }
    }
}
