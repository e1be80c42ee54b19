/*
 * Shows the children of a Vuforia target while the target is seen and hides them otherwise. Start
 * registers this handler with the TrackableBehaviour on the same object, after which Vuforia
 * reports each status change. Detected, tracked and extended tracked count as found; every other
 * status counts as lost. Found and lost enable or disable all renderers, colliders and canvases
 * below the object, inactive ones included, and then raise onFound or onLost for listeners set up
 * in the Inspector. Both handlers are virtual so subclasses can add to them.
 */
using UnityEngine;
using Vuforia;

/// 当vuforia识别物体后触发
public class CustomTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    public DalvoRia.UnityEvent onFound = new DalvoRia.UnityEvent();
    public DalvoRia.UnityEvent onLost = new DalvoRia.UnityEvent();

    /// <summary>
    /// Stays null when no TrackableBehaviour is on this object, and then no status events arrive.
    /// </summary>
    protected TrackableBehaviour mTrackableBehaviour;

    protected virtual void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    #region 公共方法

    
    /// <summary>
    /// The TRACKED to NO_POSE branch only adds a log line. It and the final else both hide, so any
    /// status not listed in the first test counts as lost.
    /// </summary>
    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
            OnTrackingFound();
        }
        else if (previousStatus == TrackableBehaviour.Status.TRACKED &&
                 newStatus == TrackableBehaviour.Status.NO_POSE)
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
            OnTrackingLost();
        }
        else
        {
            OnTrackingLost();
        }
    }

    #endregion // PUBLIC_METHODS

    protected virtual void OnTrackingFound()
    {
        // Components are toggled rather than GameObjects, so scripts on the children keep running
        // while they are hidden.
        var rendererComponents = GetComponentsInChildren<Renderer>(true);
        var colliderComponents = GetComponentsInChildren<Collider>(true);
        var canvasComponents = GetComponentsInChildren<Canvas>(true);

        // Enable rendering:
        foreach (var component in rendererComponents)
            component.enabled = true;

        // Enable colliders:
        foreach (var component in colliderComponents)
            component.enabled = true;

        // Enable canvas':
        foreach (var component in canvasComponents)
            component.enabled = true;

        onFound.Invoke();
    }

    protected virtual void OnTrackingLost()
    {
        var rendererComponents = GetComponentsInChildren<Renderer>(true);
        var colliderComponents = GetComponentsInChildren<Collider>(true);
        var canvasComponents = GetComponentsInChildren<Canvas>(true);

        // Disable rendering:
        foreach (var component in rendererComponents)
            component.enabled = false;

        // Disable colliders:
        foreach (var component in colliderComponents)
            component.enabled = false;

        // Disable canvas':
        foreach (var component in canvasComponents)
            component.enabled = false;

        onLost.Invoke();
    }
}
