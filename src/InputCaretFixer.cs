/*
 * When its input field is selected, finds the child caret named after the object plus " Input
 * Caret" and shrinks its height to 0.7.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputCaretFixer : MonoBehaviour, ISelectHandler {

	public void OnSelect(BaseEventData eventData)
	{
        var caretName = gameObject.name + " Input Caret";
        RectTransform caretRect = null;
        caretRect = (RectTransform)transform.Find(caretName);
        if (caretRect != null)
        {
            caretRect.localScale = new Vector3(1f, 0.7f, 1f);
        }
	}

}
