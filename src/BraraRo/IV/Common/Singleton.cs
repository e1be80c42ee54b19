/*
 * A component the loaded scenes hold once: Instance finds it, or puts it on a new GameObject named
 * after the type when there is none.
 */
namespace BraraRo.IV.Common
{
    using UnityEngine;

    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T Instance
        {
            get
            {
                T instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
