// Stand-in for the Unity engine's Camera: an orthographic camera whose screen/world conversion
// uses its orthographicSize, Screen.width/height and its position (rotation ignored).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // Unity's obsolete name for nearClipPlane
        public float near = 0.3f;

        // the enabled camera tagged MainCamera
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.AllGameObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // z of the screen point is the distance in front of the camera
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * halfW,
                c.y + (position.y / Screen.height * 2f - 1f) * halfH, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3(((position.x - c.x) / halfW + 1f) * 0.5f * Screen.width,
                ((position.y - c.y) / halfH + 1f) * 0.5f * Screen.height, position.z - c.z);
        }
    }
}
