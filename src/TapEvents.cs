/*
 * Raises onTap for each Lean Touch tap that is not over UI, and subscribes only while enabled.
 * TapEvent, an event type with a Vector3 argument, is declared, but onTap carries no position.
 */
using UnityEngine;
using UnityEngine.Events;
using UIWidgets;
using Lean;

public class TapEvents : MonoBehaviour
{
    //自定义事件类
    public class TapEvent : UnityEvent<Vector3>
    {

    }

    public UnityEvent onTap = new UnityEvent();

    protected virtual void OnEnable()
    {
        LeanTouch.OnFingerTap += OnFingerTap;
    }

    protected virtual void OnDisable()
    {
        LeanTouch.OnFingerTap -= OnFingerTap;
    }

    ///触屏操作
    public void OnFingerTap(LeanFinger finger)
    {
        ///手指在UI界面之上的时候不响应 
        if (finger.IsOverGui == false)
        {
            onTap.Invoke();
        }
    }
}
