/*
 * Gives a plain class one shared instance, created on first access.
 */
using System;

namespace ObdaZa
{
    public class Singleton<T> where T : class, new()
    {
        private static readonly object syslock = new object();

        private static T _instance;

        public static T Instance
        {
            get
            {
                // The outer check skips the lock once created; the inner check stops two threads
                // that both passed the first from each creating one.
                if (_instance == null)
                {
                    lock (syslock)
                    {
                        if (_instance == null)
                        {
                            _instance = Activator.CreateInstance<T>();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
