using UnityEngine;

namespace com.zaltelio.standards
{
    /// <summary>
    /// Base of the components that exist once per game. Instance finds the component in the open
    /// scene, or creates it on a new object, and keeps it across scene loads, so any scene can call
    /// it.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // Unity's null check, so a destroyed instance is found or created again.
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    // Only a root object can be kept across loads.
                    if (instance.transform.parent == null)
                    {
                        DontDestroyOnLoad(instance.gameObject);
                    }
                }
                return instance;
            }
        }
    }
}
