// Stand-in for Unity's Camera, Screen and immediate-mode GUI: cameras keep their settings and convert between screen and world from their position, rotation and size; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The enabled camera, on an active object, whose object is tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                        return camera;
                return null;
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public float aspect { get { return pixelRect.width / pixelRect.height; } }

        // Half the height of the view, in world units, at the given distance in front of the camera.
        float HalfHeightAt(float distance)
        {
            return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            float halfHeight = HalfHeightAt(position.z);
            float x = (position.x - pixels.x - pixels.width * 0.5f) / (pixels.height * 0.5f) * halfHeight;
            float y = (position.y - pixels.y - pixels.height * 0.5f) / (pixels.height * 0.5f) * halfHeight;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }

        // From the near plane, along the camera's forward (orthographic) or away from its position (perspective).
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, direction);
        }
    }

    // A landscape phone screen of 1280 x 720.
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    // Immediate-mode GUI draws nothing.
    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
