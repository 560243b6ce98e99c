/*
 * Keeps one persistent object per name across scene loads, destroying any duplicate.
 */
using UnityEngine;


public class DontDestroy : MonoBehaviour {

	private void Awake()
	{
		var check = GameObject.Find(transform.name);
		if(check != gameObject)
			DestroyImmediate(gameObject, true);
		else
			DontDestroyOnLoad(transform.gameObject);
	}
}
