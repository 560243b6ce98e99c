using UnityEngine;

/// <summary>
/// Be aware this will not prevent a non singleton constructor
///   such as `T myT = new T();`
/// To prevent that, add `protected T () {}` to your singleton class.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{

	private static T _instance;

	private static object _lock = new object();

	private static bool isQuitingProcess = false;
	/// <summary>
	/// After quit starts, Instance stops creating objects, so late callers during teardown get null
	/// instead of a leaked new object.
	/// </summary>
	private void OnApplicationQuit()
	{
		isQuitingProcess = true;
	}

	/// <summary>
	/// Gets the instance this Singleton is attached to. If an Instance does not exist, it will 
	///  attempt to find one. If more than one instance is found, an error is logged and the
	///  found instance is returned. If no Instance is found, create one.
	/// </summary>
	/// <value>The instance.</value>
	public static T Instance
	{
		get
		{
			lock (_lock)
			{
				// The search and creation happen only when there is no cached instance, so later
				// calls return the cached one directly.
				if (_instance == null && !isQuitingProcess)
				{
					_instance = (T)FindObjectOfType(typeof(T));

					// The error path returns whichever instance FindObjectOfType picked first.
					if (FindObjectsOfType(typeof(T)).Length > 1)
					{
						Debug.LogError("someting went really wrong " +
								   " - there should never be more than 1 singleton!" +
								   " Re-openning the scene might fix it.");
						return _instance;
					}

					if (_instance == null)
					{
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
						singleton.name = "(s)" + typeof(T).ToString();

						// Only auto-created singletons persist across scene loads. Instances found
						// already in the scene keep their normal lifetime.
						DontDestroyOnLoad(singleton);

						Debug.Log("an instance of " + typeof(T) +
							  " is needed in the scene, so '" + singleton +
							  "' was created with DontDestroyOnLoad.");
					}
					else
					{
						Debug.Log("using instance already created: " +
							_instance.gameObject.name);
					}
				}

				return _instance;
			}
		}
	}

	public static bool HasInstance
	{
		get
		{
			// This checks the cached field only and never searches or creates, unlike Instance.
			return (_instance != null);
		}
	}
}
