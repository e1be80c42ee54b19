/*
 * Adds one kind of studio component (markers, info points, roaming, default transforms,
 * viewports) to scene objects and finds every one of that kind under the scene root. Add keeps the
 * component an object already has, so each object carries at most one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SceneStudio
{
    public class ComponentManager<T> : Singleton<ComponentManager<T>> where T : Component
    {
        public T Add(GameObject target)
        {
            T component = target.GetComponent<T>();
            return component != null ? component : target.AddComponent<T>();
        }

        public List<T> SelectAll(bool includeInactive)
        {
            return Singleton<SceneObjectsManager>.Instance.SceneRoot.GetComponentsInChildren<T>(includeInactive).ToList();
        }
    }
}
