using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Zooms on scroll, telling the zoom listeners, and pans the camera with the mouse when enabled.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public bool paningEnabled = false;
    public float zoom = 1f;
    public float zoomSpeed = 0.1f;
    public float baseLineWidth = 2f;
    protected UnityEvent onZoomChange = new UnityEvent();
    protected Vector3 lastMousePosition;

    public void OnZoomChange(UnityAction action)
    {
        onZoomChange.AddListener(action);
    }

    public float UILineBaseWidth()
    {
        return baseLineWidth * zoom;
    }

    void Update()
    {
        if (!Input.mouseScrollDelta.y.Equals(0f))
        {
            // Scrolling up zooms in; the zoom never reaches 0.
            zoom = Mathf.Clamp(zoom - Input.mouseScrollDelta.y * zoomSpeed, 0.1f, 10f);
            onZoomChange.Invoke();
        }

        if (paningEnabled && Input.GetMouseButton(0))
        {
            Transform cameraTransform = Camera.main.transform;
            cameraTransform.position = cameraTransform.position + (Input.mousePosition - lastMousePosition);
        }
        lastMousePosition = Input.mousePosition;
    }
}
