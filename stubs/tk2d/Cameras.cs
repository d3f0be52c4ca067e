// Stand-in for 2D Toolkit's cameras: tk2dCamera keeps its zoom and settings, the anchor keeps its camera and offset, the UI camera gives the Camera on its object.
using UnityEngine;

[System.Serializable]
public class tk2dCameraSettings
{
    public float orthographicPixelsPerMeter = 100f;
}

public class tk2dCamera : MonoBehaviour
{
    float zoomFactor = 1f;
    tk2dCameraSettings cameraSettings = new tk2dCameraSettings();

    public float ZoomFactor { get { return zoomFactor; } set { zoomFactor = value; } }
    public tk2dCameraSettings CameraSettings { get { return cameraSettings; } }

    // The world rectangle the screen shows, centred on the camera: screen pixels over pixels per meter, over the zoom.
    public Rect ScreenExtents
    {
        get
        {
            float scale = 1f / (cameraSettings.orthographicPixelsPerMeter * zoomFactor);
            float width = Screen.width * scale, height = Screen.height * scale;
            return new Rect(-width / 2f, -height / 2f, width, height);
        }
    }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    Camera anchorCamera;
    Vector2 anchorOffsetPixels = Vector2.zero;

    public Camera AnchorCamera { get { return anchorCamera; } set { anchorCamera = value; } }
    public Vector2 AnchorOffsetPixels { get { return anchorOffsetPixels; } set { anchorOffsetPixels = value; } }
}

public class tk2dUICamera : MonoBehaviour
{
    LayerMask raycastLayerMask = -1;

    // The Camera on the same object.
    public Camera HostCamera { get { return GetComponent<Camera>(); } }

    // The layers the UI camera casts against: every layer unless set.
    public LayerMask FilteredMask { get { return raycastLayerMask; } }
}
