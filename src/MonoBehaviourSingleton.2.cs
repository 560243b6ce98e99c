/*
 * Lazily supplies one static instance of the MonoBehaviour type T. The first read of Instance
 * searches loaded objects for T, keeps the first match and destroys the GameObjects of any others,
 * or adds T to a new GameObject named after the type. HasInstance reports without searching or
 * creating.
 */
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour {
    private static T _instance = default;

    public static T Instance
	{
		get
		{
			if (_instance == null )
			{
                T[] objects = GameObject.FindObjectsOfType(typeof(T)) as T[];

                if(objects != null && objects.Length > 0)
                {
                    for(int i = objects.Length - 1; i >= 1; i--)
                    {
                        // Play mode defers the destruction, while edit mode destroys at once.
                        if (Application.isPlaying)
                        {
                            DestroyObject(objects[i].gameObject);
                        }
                        else
                        {
                            DestroyImmediate(objects[i].gameObject);
                        }
                    }
                    _instance = objects[0];
                }
                else
                {
                    var go = new GameObject(typeof (T).Name);
                    _instance = go.AddComponent<T>();
                }
			}
			return _instance ;
		}
	}
    public static bool HasInstance {
        get { return _instance != null; }
    }
}
