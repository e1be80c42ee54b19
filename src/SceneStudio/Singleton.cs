/*
 * Base for components that keep one shared instance. The first to run Awake becomes Instance,
 * later ones log an error and are left in place, and Instance is cleared only when that same
 * object is destroyed. Subclasses that override Awake or OnDestroy must call the base method.
 */
using UnityEngine;

namespace SceneStudio
{
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                return instance;
            }
        }

        public static bool IsInitialized
        {
            get
            {
                return instance != null;
            }
        }

        protected virtual void Awake()
        {
            if (instance != null)
            {
                Debug.LogErrorFormat("Trying to instantiate a second instance of singleton class {0}", GetType().Name);
            }
            else
            {
                instance = (T)this;
            }
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
