/*
 * Keeps setting the Vuforia camera focus mode while the component is enabled. Enabling starts a
 * coroutine that tries continuous autofocus first. If that fails, it tries trigger autofocus half
 * a second later, then normal focus after another half second. It then restarts itself, so the
 * cycle repeats about once a second until OnDisable stops every coroutine.
 */
using System.Collections;
using UnityEngine;
using Vuforia;

public class MobileCameraAutoFocus : MonoBehaviour
{
    /// <summary>
    /// Starts true, so the fallback modes are tried only after a SetFocusMode call has returned
    /// false; the result carries over into the next cycle.
    /// </summary>
    private bool canAutofoucs = true;// 用于判断Vuforia是否支持自动对焦

    private Coroutine foucsRoutine;

    private void OnEnable()
    {
            turnAutoFoucs(true);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// 打开/关闭自动对焦
    /// </summary>
    public void turnAutoFoucs(bool isactive = true)
    {
        if (isactive)
        {
            if (foucsRoutine != null) StopCoroutine(foucsRoutine);
            foucsRoutine = StartCoroutine(foucs());
        }
        else
        {
            if (foucsRoutine != null) StopCoroutine(foucsRoutine);
            foucsRoutine = null;
        }
    }

    IEnumerator foucs()
    {
        if (VuforiaBehaviour.Instance != null && VuforiaBehaviour.Instance.isActiveAndEnabled)// 判断Vuforia当前状态
        {
            canAutofoucs = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);// 设置为自动对焦
        }
        yield return new WaitForSeconds(0.5f);
        if (!canAutofoucs && VuforiaBehaviour.Instance != null && VuforiaBehaviour.Instance.isActiveAndEnabled)// 判断Vuforia是否支持自动对焦
        {
            canAutofoucs = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);// 设置为触发自动对焦
        }
        yield return new WaitForSeconds(0.5f);
        if (!canAutofoucs && VuforiaBehaviour.Instance != null && VuforiaBehaviour.Instance.isActiveAndEnabled)// 判断Vuforia是否支持自动对焦
        {
            canAutofoucs = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL); // 设置为常规对焦
        }

        turnAutoFoucs(true);
    }
}
