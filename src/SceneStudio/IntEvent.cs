/*
 * A concrete, serializable UnityEvent with an int argument, which DropdownValueEvent uses to pass
 * a dropdown index.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SceneStudio
{
    [System.Serializable]
    public class IntEvent : UnityEvent<int>
    {

    }
}
