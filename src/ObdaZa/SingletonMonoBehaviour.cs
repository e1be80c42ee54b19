/*
 * Gives a component type one shared instance, created on first access on its own scene object that
 * survives scene loads. The instance is destroyed and the reference cleared on application quit.
 */
using UnityEngine;

namespace ObdaZa
{
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    private static bool _applicationIsQuitting = false;

    protected SingletonMonoBehaviour()
    {
    }

    public static T Instance
    {
        get
        {
            // Once the quitting flag is set, a missing instance is not recreated and null is
            // returned.
            if (_instance == null && !_applicationIsQuitting)
            {
                _instance = Create();
            }
            return _instance;
        }
    }
    /// <summary>
    /// create singleton instance
    /// </summary>
    /// <returns>singleton instance</returns>
    static T Create()
    {
        // The named object is created with the component already attached, so GetComponent finds
        // it right away.
        GameObject managerObj = new GameObject(typeof(T).Name, typeof(T));
        // Keeps the object and its component alive across scene changes.
        DontDestroyOnLoad(managerObj);
        return managerObj.GetComponent<T>();
    }
    protected virtual void OnApplicationQuit()
    {
        _applicationIsQuitting = true;
        if (_instance == null)
        {
            return;
        }
        // Destroys the whole object, not just the component, and clears the reference.
        Destroy(_instance.gameObject);
        _instance = null;
    }
    /// <summary>
    /// set true when destory application
    /// </summary>
    protected virtual void OnDestory()
    {
        _applicationIsQuitting = true;
    }
}
}
