/*
 * Pans this object with a multi-finger drag and zooms the camera with a pinch, ignoring drags
 * while any finger is over UI. The pan moves against the camera's up and right directions, and the
 * position is then clamped to a box. LateUpdate divides the field of view by the pinch scale each
 * frame and clamps it between MinFov and MaxFov. ResetCamera restores the position, the field of
 * view and the rotations of the X and Y pivots.
 */
using Lean;
using UnityEngine;


// 拖拉屏幕操作场景物体
// 拖拉使用了双手指，使用单指会导致无法操作页面编辑物体


public class DragZoomVR : MonoBehaviour
{
    public float MaxFov = 60;
    public float MinFov;
    public Camera camera;
    public float speed = 0.01f;

    public Transform X;
    public Transform Y;

    private bool isDrag;
    private bool isZoom;


    protected virtual void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so a disabled object stops reacting.
        LeanTouch.OnMultiDrag += OnMultiDrag;
    }

    protected virtual void OnDisable()
    {
        LeanTouch.OnMultiDrag -= OnMultiDrag;
    }

    public void OnMultiDrag(Vector2 drag)
    {
        bool isOverGUI = false;

        foreach (var finger in LeanTouch.Fingers)
        {
            if (finger.IsOverGui)
            {
                isOverGUI = true;
                break;
            }
        }

        if (isOverGUI) return;

        // For example, drag.y 100 with speed 0.01 moves the object 1 unit along the camera's down
        // direction.
        var offset = -camera.transform.up.normalized;

        offset *= drag.y * speed;
        transform.position += offset;

        offset = -camera.transform.right.normalized;

        offset *= drag.x * speed;
        transform.position += offset;

        // Keeps x and z within -11..11 and y within -6..30 after each drag.
        if (transform.position.x > 11f)
        {
            transform.position = new Vector3(11f, transform.position.y, transform.position.z);
        }
        if (transform.position.x < -11f)
        {
            transform.position = new Vector3(-11f, transform.position.y, transform.position.z);
        }
        if (transform.position.y > 30f)
        {
            transform.position = new Vector3(transform.position.x, 30f, transform.position.z);
        }
        if (transform.position.y < -6f)
        {
            transform.position = new Vector3(transform.position.x, -6f, transform.position.z);
        }
        if (transform.position.z > 11f)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 11f);
        }
        if (transform.position.z < -11f)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -11f);
        }


    }

    protected virtual void LateUpdate()
    {
        // PinchScale above 1 means the fingers are spreading, which narrows the field of view to
        // zoom in, e.g. 60 / 1.2 = 50. The check skips non-positive scales.
        if (camera != null && LeanTouch.PinchScale > 0)
        {
            camera.fieldOfView /= LeanTouch.PinchScale;
            camera.fieldOfView = Mathf.Clamp(camera.fieldOfView, MinFov, MaxFov);
        }
    }


    [ContextMenu("reset")]
    public void ResetCamera()
    {
        transform.position = new Vector3(0 ,0 ,0);
        camera.fieldOfView = 60;
        X.localRotation = Quaternion.Euler(0, 0, 0);
        Y.localRotation = Quaternion.Euler(0, 270, 270);
    }
}
