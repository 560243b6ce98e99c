/*
 * Swaps a logo image between a Russian sprite and a default sprite to match the current language.
 * It sets the logo when enabled and again on each language change while enabled, and it
 * unsubscribes on disable.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedLogoComponent : MonoBehaviour
{
    public Image LogoImage;

    public Sprite LogoRu;
    public Sprite LogoEng;

    private void OnEnable()
    {
        if (LogoImage == null)
        {
            Debug.LogErrorFormat("LocalizedLogoComponent->Awake. Error: LogoImage == null! ");
        }
        
        LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;

        SetLogo(LanguageManager.Instance);
    }

    private void OnChangeLanguage(LanguageManager langManager = null)
    {
        SetLogo(langManager);
    }
    
    private void SetLogo(LanguageManager langManager)
    {
        string langCode = Localization.GetCurrentLangCode();

        // Any language code other than ru gets LogoEng.
        LogoImage.sprite = (langCode == ELangCode.ru.ToString()) ? LogoRu : LogoEng;
    }
    
    private void OnDisable()
    {
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }
}
