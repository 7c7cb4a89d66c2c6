using UnityEngine;

/// <summary>
/// A MonoBehaviour singleton. Instance is the component that woke last, else the one found in the scene,
/// else a new one on its own GameObject that is kept across scene loads.
/// </summary>
public class BaseSingleton<T> : MonoBehaviour where T : MonoBehaviour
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
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected void Awake()
    {
        if (instance != null && instance != this)
        {
            Debug.LogWarningFormat("Another {0} woke up; it replaces the singleton instance", typeof(T).Name);
        }
        instance = this as T;
    }

    protected void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
