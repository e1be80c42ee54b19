/*
 * On every twist update, unless a finger is over UI, rotates this object by LeanTouch.TwistDegrees
 * relative to the camera, ignoring the degrees argument. It also scales the object by that frame's
 * pinch ratio, so the scale compounds frame after frame.
 */
using Lean;
using UnityEngine;


//两指旋转、缩放模型
public class ProjectionRotatieScale : MonoBehaviour
{
    public Camera camera;

    protected virtual void OnEnable()
    {
        LeanTouch.OnTwistDegrees += OnTwistDegrees;
    }

    protected virtual void OnDisable()
    {
        LeanTouch.OnTwistDegrees -= OnTwistDegrees;
    }

    public void OnTwistDegrees(float degrees)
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
        LeanTouch.RotateObject(transform, LeanTouch.TwistDegrees, camera);
        LeanTouch.ScaleObject(transform, LeanTouch.PinchScale);
    }
}
