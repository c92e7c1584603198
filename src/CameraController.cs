using UnityEngine;

/// <summary>
/// Pans with WASD or the mouse near the screen edge, and zooms an orthographic camera with the
/// scroll wheel.
/// </summary>
public class CameraController : MonoBehaviour
{
    public float panSpeed = 20f; // Speed at which the camera moves.
    public float panBorderThickness = 10f; // Thickness of the border within which the camera will start moving.
    public float scrollSpeed = 20f; // Speed at which the camera zooms in or out.
    public float minZoom = 1f; // Minimum zoom level.
    public float maxZoom = 10f; // Maximum zoom level.

    public Vector2 panLimit; // Limits on the camera's pan movement in the game world.
    public float leftLimit = 7f; // Left limit for camera movement.
    public float rightLimit = 10f; // Right limit for camera movement.

    private Camera cameraComponent; // The Camera component on this object.

    private void Start()
    {
        cameraComponent = GetComponent<Camera>();
        // Update reads orthographicSize every frame, so a missing Camera would throw there after
        // this log.
        if (cameraComponent == null || !cameraComponent.orthographic)
        {
            Debug.LogError("CameraController requires an orthographic camera component.");
        }
    }

    private void Update()
    {
        Vector3 pos = transform.position;

        // Check input for panning and adjust position.
        if (Input.GetKey("w") || Input.mousePosition.y >= Screen.height - panBorderThickness)
        {
            // Keys and screen-edge mouse checks are OR-ed, so both together still move at
            // panSpeed, not double.
            pos.y += panSpeed * Time.deltaTime;
        }
        if (Input.GetKey("s") || Input.mousePosition.y <= panBorderThickness)
        {
            pos.y -= panSpeed * Time.deltaTime;
        }
        if (Input.GetKey("d") || Input.mousePosition.x >= Screen.width - panBorderThickness)
        {
            pos.x += panSpeed * Time.deltaTime;
        }
        if (Input.GetKey("a") || Input.mousePosition.x <= panBorderThickness)
        {
            pos.x -= panSpeed * Time.deltaTime;
        }

        // Clamp the camera's position to the specified limits.
        pos.x = Mathf.Clamp(pos.x, leftLimit, rightLimit);
        // Vertical pan is symmetric about zero (-panLimit.y to panLimit.y), while horizontal pan
        // uses leftLimit and rightLimit instead of panLimit.x.
        pos.y = Mathf.Clamp(pos.y, -panLimit.y, panLimit.y);

        transform.position = pos;

        // Check input for zooming and adjust camera size.
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        // Scrolling up gives a positive axis value, which shrinks orthographicSize and so zooms
        // in. The clamp keeps the size within minZoom..maxZoom, e.g. 10 to 1.
        cameraComponent.orthographicSize -= scroll * scrollSpeed;
        cameraComponent.orthographicSize = Mathf.Clamp(cameraComponent.orthographicSize, minZoom, maxZoom);
    }
}
