/*
 * Fills a Dropdown with the native names of LanguageManager's supported languages. It preselects
 * the device culture and switches language when the selection changes. An option's index is used
 * directly as an index into availableLanguages, which holds only while the dropdown starts with no
 * options of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class ComboboxLanguageMenu : MonoBehaviour
{
	public Dropdown comboboxLanguage;
	private LanguageManager languageManager;
	private List<SmartCultureInfo> availableLanguages;

	private void Start(){
		languageManager = LanguageManager.Instance;

		SmartCultureInfo deviceCulture = languageManager.GetDeviceCultureIfSupported ();
		if (languageManager.NumberOfSupportedLanguages > 0) {
			availableLanguages = languageManager.GetSupportedLanguages ();
		}
			
		foreach (SmartCultureInfo language in availableLanguages) {			
			comboboxLanguage.options.Add (new Dropdown.OptionData () {
				text = language.nativeName
			});
		}
		// FindIndex gives -1 when the device culture is null or unsupported; the listener is added
		// after this, so the preselection does not call ChangeLanguage.
		comboboxLanguage.value = comboboxLanguage.options.FindIndex (opData => deviceCulture != null && opData.text == deviceCulture.nativeName);
		comboboxLanguage.onValueChanged.AddListener ((int a) => {
			comboboxLanguageValueChangedHandler (comboboxLanguage);
		});	
			
	}

	private void comboboxLanguageValueChangedHandler(Dropdown target)
	{
		Debug.Log ("JUST DO IT! " + target.value);
		// The dropdown index selects the language code from the list filled in Start.
		languageManager.ChangeLanguage (availableLanguages[target.value].languageCode);
		Debug.Log ("CHOOSE = " + availableLanguages[target.value].languageCode);
	}

	void Destroy () {
		comboboxLanguage.onValueChanged.RemoveAllListeners ();
	}


}
