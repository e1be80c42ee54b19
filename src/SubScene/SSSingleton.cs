/*
 * Base for SubScene's managers that make themselves: Instance is the one in the loaded scenes or,
 * when there is none, a new one on its own GameObject that is kept across scene loads.
 */
using UnityEngine;

namespace SubScene
{
    public class SSSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }
    }
}
