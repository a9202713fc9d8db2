using UnityEngine;

namespace EvriDor
{
    /// <summary>
    /// Singleton component. Instance is the T already in the scene, or else a new GameObject with
    /// a T. The instance is stored before OnSingletonInit runs, so managers can fetch each other
    /// there.
    /// </summary>
    public class WSingleton<T> : MonoBehaviour where T : WSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    instance.OnSingletonInit();
                }
                return instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }
}
