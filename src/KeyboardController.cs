/*
 * When Enter or keypad Enter is pressed and the selected object has both an InputField and an
 * EventTrigger, runs that trigger's Submit callbacks with null data, then reactivates and
 * reselects the field so typing can continue. In either case it then clicks RegionInput and
 * SquardInput if they are assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KeyboardController : MonoBehaviour 
{
	public Button RegionInput;
	public Button SquardInput;

	private GameObject _currentGameObject;

    void Update() 
    {
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
			Debug.Log("ENTER");
			_currentGameObject = EventSystem.current.currentSelectedGameObject;
			if (_currentGameObject &&
				_currentGameObject.GetComponent<InputField>() &&
				_currentGameObject.GetComponent<EventTrigger>())
			{
				var triggers = _currentGameObject.GetComponent<EventTrigger>().triggers.FindAll(
					trigger => trigger.eventID == EventTriggerType.Submit);
				foreach (EventTrigger.Entry entry in triggers)
				{
					entry.callback.Invoke(null);
				}
				_currentGameObject.GetComponent<InputField>().ActivateInputField();
				_currentGameObject.GetComponent<InputField>().Select();
			}
			if (RegionInput) {RegionInput.onClick.Invoke();}
			if (SquardInput) {SquardInput.onClick.Invoke();}
		}
    }
}
