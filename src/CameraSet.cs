/*
 * Keeps a static handle to the camera and limits its viewport to the screen's safe area. Each
 * physics step sets its orthographic size and position from the screen aspect and a zoom amount.
 * Static methods toggle and reset the zoom, Update eases it between 0 and 0.25 by frame time, and
 * FixedUpdate reads it to move toward the current ball and clamp the view sideways. Awake must run
 * before any static member is used.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraSet : MonoBehaviour
{
    public static Camera Camera { get; private set; }
    public static Color BackColor => Camera.backgroundColor;
    static bool _zoomToggle;
    static float _cameraZoom;

    void Awake()
    {
        ResetZoom();
        Camera = GetComponent<Camera>();
        // Camera.rect takes viewport fractions, so the safe area is divided by the screen size: a
        // safe width of 2340 on a 2400-pixel screen gives 0.975.
        Vector2 size = new Vector2(Screen.safeArea.width / Screen.width, Screen.safeArea.height / Screen.height);
        Vector2 pos = new Vector2(Screen.safeArea.x / Screen.width, Screen.safeArea.y / Screen.height);
        Camera.rect = new Rect(pos.x, pos.y, size.x, size.y);
    }

    public static void SetBackground(Color color)
    {
        Camera.backgroundColor = color;
    }

    public static void CameraZoom()
    {
        _zoomToggle = !_zoomToggle;
    }

    public static void ResetZoom()
    {
        _zoomToggle = false;
        _cameraZoom = 0;
    }

    private void Update()
    {
        // A step can pass 0.25, or drop below 0, for one frame before the next Update clamps it.
        if (_zoomToggle && _cameraZoom < 0.25f)
        {
            _cameraZoom += Time.smoothDeltaTime;
        }
        else if (_zoomToggle && _cameraZoom > 0.25f)
        {
            _cameraZoom = 0.25f;
        }
        if (!_zoomToggle && _cameraZoom > 0)
        {
            _cameraZoom -= Time.smoothDeltaTime;
        }
        else if (!_zoomToggle && _cameraZoom < 0)
        {
            _cameraZoom = 0;
        }
    }

    private void FixedUpdate()
    {
        if (this.gameObject.scene.name == "Menu")
        {
            // The Menu scene ignores zoom; with an aspect of 2.15 the size is 5.
            Camera.orthographicSize = 2.15f / Camera.aspect * 5;
            Camera.transform.position = new Vector3(0, Camera.orthographicSize - 5, -10);
        }
        else
        {
            // At full zoom, 5 - 0.25*14 = 1.5, and the ball offset is scaled by 0.25*4 = 1.
            Camera.orthographicSize = 2.15f / Camera.aspect * (5 - _cameraZoom * 14);
            Camera.transform.position = new Vector3(0, Camera.orthographicSize - (5 - _cameraZoom * 14), -10) + new Vector3(1.5f + BallProperties.CurrentBall.transform.position.x, 0.25f + BallProperties.CurrentBall.transform.position.y, 0) * _cameraZoom * 4;
            if (_cameraZoom > 0) //locks camera at the edges
            {
                // Pushes the camera back so its half-width, size times aspect, stays inside x from
                // -10.75 to 10.75.
                if (Camera.transform.position.x - Camera.orthographicSize * Camera.aspect < -10.75f)
                {
                    Camera.transform.position += new Vector3(Mathf.Abs(Camera.transform.position.x - Camera.orthographicSize * Camera.aspect + 10.75f), 0, 0);
                }
                else if (Camera.transform.position.x + Camera.orthographicSize * Camera.aspect > 10.75f)
                {
                    Camera.transform.position -= new Vector3(Mathf.Abs(Camera.transform.position.x + Camera.orthographicSize * Camera.aspect - 10.75f), 0, 0);
                }
            }
        }
    }
}
