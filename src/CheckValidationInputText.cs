/*
 * Validates the InputField on this GameObject as the user types, according to typeValidations.
 * Start saves the text color, loads length limits from settings and subscribes to onValueChanged.
 * Each change starts a coroutine that waits one frame, reads the current text, collapses repeated
 * spaces for name fields and tints the text red when a Utils check fails.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class CheckValidationInputText : MonoBehaviour {

	private InputField _inputField;
	public TypeValidationsText typeValidations;
	private Color _defaultColorText;
	private SettingsBalanceData _settings;

	void Start () {
		_inputField = GetComponent<InputField>();
		_settings = GameEnvironment.Instance.StaticData.GetSettings();
		// Without an InputField only an error is logged and no listener is added, so nothing is
		// validated.
		if (_inputField != null) {
			_defaultColorText = _inputField.textComponent.color;
			_inputField.onValueChanged.AddListener (CheckValidation); //Listen for changes to the input field	  
		} else {
			Debug.LogErrorFormat("CheckValidationInputText. Error: inputField == null. objName: {0}",name);
		}

	}

	void CheckValidation(string inputText){

		StartCoroutine (CheckValidationRoutine());

	}

	IEnumerator CheckValidationRoutine(){
		yield return null; //Важно! Ждет внесения изменений в поле пользователем

		var inputText = _inputField.text;

		switch(typeValidations){
		case TypeValidationsText.ValidationsMessage:
			PaintUnpaintInput(Utils.ValidationsSquadSlogan(inputText, 0, _settings.lobby.chatMessageLength));	
			break;
		case TypeValidationsText.ValidationsNamePlayer:
			if (inputText.Contains("  ")) {
				var regex = new Regex(@"[ ]{2,}");
				// "a   b" becomes "a b"; setting text raises onValueChanged again, which starts
				// another check.
				_inputField.text = regex.Replace(inputText, @" ");
			}
			break;
		case TypeValidationsText.ValidationsNameSquad:
			if (inputText.Contains("  ")) {
				var regex = new Regex(@"[ ]{2,}");
				_inputField.text = regex.Replace(inputText, @" ");
			}
			// The check runs on inputText as read before the spaces were collapsed, with a minimum
			// of 3.
			PaintUnpaintInput(Utils.ValidationsName(inputText, 3, _settings.squad.maxSquadNameLength));	
			break;
		case TypeValidationsText.ValidationsSlogan:
			PaintUnpaintInput(Utils.ValidationsSquadSlogan(inputText, 3, 50));
			break;
		}

	}

	void PaintUnpaintInput(bool isValidate){
		// A valid result restores the color saved in Start; an invalid one paints the text red.
		_inputField.textComponent.color = isValidate ? _defaultColorText : Color.red;
	}

	void OnDestroy () {
	}
}
