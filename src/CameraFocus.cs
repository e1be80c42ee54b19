/*
 * Each frame, while Vuforia's behaviour is active, asks the camera for continuous autofocus, and
 * canAutoFocus keeps the result of that request.
 */
using UnityEngine;
using Vuforia;

/// <summary>
/// 检测相机的焦距，使其焦点可以自动打开
/// </summary>
public class CameraFocus : MonoBehaviour
{
    private bool canAutoFocus = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (VuforiaBehaviour.Instance != null
            && VuforiaBehaviour.Instance.isActiveAndEnabled)
        {
            Debug.Log("CameraDevice IsActive");
            canAutoFocus = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
        // Runs in the same frame as a failed continuous request, so triggered autofocus is
        // requested again every frame while continuous mode keeps failing.
        if (!canAutoFocus && VuforiaBehaviour.Instance != null && VuforiaBehaviour.Instance.isActiveAndEnabled)
        {
            Debug.Log("CameraDevice IsActive FOCUS_MODE_TRIGGERAUTO");
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
        }
    }
}
