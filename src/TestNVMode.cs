using UnityEngine;


/// <summary>
/// Отключает объект, если лобби загружено с сервером, кроме режима отладки
/// </summary>
public class TestNVMode : MonoBehaviour {

	/// <summary>
	/// Hides this object when a NetController exists (lobby reached through the start scene) unless
	/// debug mode is on.
	/// </summary>
	void Start () {
		if (NetController.Instance != null 
			&& !GameEnvironment.Instance.IsDebugMode
			) {
			gameObject.SetActive (false);
		}
	}
}
