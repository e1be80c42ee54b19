/*
 * Rotates two pivots with a one-finger drag, scaled by speed: horizontal drag turns x relative to
 * camera cx, and vertical drag turns y relative to camera cy. Drags with any finger over UI, or
 * with more than one finger down, are ignored.
 */
using Lean;
using UnityEngine;

public class DragRotate : MonoBehaviour
{
    public float speed = 0.1f;

    public Transform x;
    public Transform y;

    public Camera cx;
    public Camera cy;

    protected virtual void OnEnable()
    {
        LeanTouch.OnFingerDrag += OnFingerTap;
    }

    protected virtual void OnDisable()
    {
        LeanTouch.OnFingerDrag -= OnFingerTap;
    }

    public void OnFingerTap(LeanFinger finger)
    {
        bool isOverGUI = false;

        foreach (var anyFinger in LeanTouch.Fingers)
        {
            if (anyFinger.IsOverGui)
            {
                isOverGUI = true;
                break;
            }
        }

        if (isOverGUI) return;
        if (LeanTouch.Fingers.Count > 1) return;

        LeanTouch.RotateObject(x, LeanTouch.DragDelta.x * speed, cx);
        LeanTouch.RotateObject(y, LeanTouch.DragDelta.y * speed, cy);
    }
}
