/*
 * A concrete, serializable UnityEvent with a GameObject argument, so its listeners can be set in
 * the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SceneStudio
{
    [System.Serializable]
    public class GameObjectEvent : UnityEvent<GameObject>
    {

    }
}
