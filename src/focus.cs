/*
 * Puts the Vuforia camera into trigger autofocus when the object starts, then switches it to
 * continuous autofocus one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

public class focus : MonoBehaviour
{
    // Start is called before the first frame update
    IEnumerator Start()
    {
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
        yield return new WaitForSeconds(1);
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
