/*
 * Keeps one GameObject per name. Each InstanceMonoBehavior registers its object on Awake, and a
 * later object whose name is already registered is destroyed immediately. InstanceManager is a
 * lazily created singleton, and Exit clears it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdaZa
{
    public class InstanceMonoBehavior : MonoBehaviour
    {
        void Awake()
        {
            InstanceManager.Instance.Register(gameObject);
        }

        // Use this for initialization
        void Start()
        {

        }
        void Update()
        {

        }
    }

    public class InstanceManager
    {
        static InstanceManager g_this;
        static readonly object padlock = new object();
        public static void Exit()
        {
            g_this.Destroy();
            g_this = null;
        }
        public static InstanceManager Instance
        {
            get
            {
                if (g_this == null)
                {
                    lock (padlock)
                    {
                        g_this = new InstanceManager();
                    }
                }
                return g_this;
            }
        }

        void Destroy()
        {
        }

        Dictionary<string, object> instances = new Dictionary<string, object>();
        public void Register(GameObject data)
        {
            // The key is GameObject.name, so a second object also named "Audio" is destroyed while
            // the first stays registered.
            if (instances.ContainsKey(data.name))
            {
                Object.DestroyImmediate(data);
            }
            else
            {
                instances.Add(data.name, data);
            }

        }
        public void UnRegister(GameObject data)
        {
            // Returns early unless this exact object is stored. A duplicate that Register
            // destroyed therefore cannot remove the original under their shared name.
            if (!instances.ContainsValue(data))
            {
                return;
            }
            instances.Remove(data.name);
        }

        /// <summary>
        /// Hands out the live dictionary, so changes made by callers alter the registry itself.
        /// </summary>
        public Dictionary<string, object> getInstances()
        {
            return instances;
        }

    }
}
