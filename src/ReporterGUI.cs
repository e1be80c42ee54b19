/*
 * Forwards Unity's immediate-mode GUI pass to the Reporter component on the same GameObject, which
 * does the drawing.
 */
#region

using UnityEngine;

#endregion

public class ReporterGUI : MonoBehaviour
{
    private Reporter reporter;


    private void Awake()
    {
        reporter = gameObject.GetComponent<Reporter>();
    }

    private void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
