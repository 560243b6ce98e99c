/*
 * Shows a localized loading tip in a UI text while the object is enabled. On enable it clears the
 * text, subscribes to language changes, and fills in the tip. The number of tips and the chosen
 * tip index live in shared Utils fields. Because of that, the key count is probed only once, and
 * the same tip stays on screen until something resets the index to -1.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LoadingCanvasManager : MonoBehaviour
{
    public Text AdviceText;

    private void OnEnable()
    {
        if (AdviceText != null)
        {
            AdviceText.text = string.Empty;
        }
        else
        {
            Debug.LogErrorFormat("LoadingCanvasManager->Awake. Error: AdviceText == null! ");
        }
        
        LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;

        // The count is cached in shared state, so the key probe runs again only while it is still
        // zero, for example when no tip keys exist.
        if (Utils.AdvicesCount == 0)
        {
            Utils.AdvicesCount = GetAdvicesCount();
        }

        if (Utils.AdvicesCount > 0)
        {
            SetAdvice(LanguageManager.Instance);
        }
    }

    private void OnChangeLanguage(LanguageManager langManager = null)
    {
        SetAdvice(langManager);
    }
    
    private void SetAdvice(LanguageManager langManager = null)
    {
        string advice = string.Empty;
        
        if (Utils.AdvicesCount == 0)
        {
            Utils.AdvicesCount = GetAdvicesCount();
        }
        
        // -1 means no tip has been chosen yet. Once an index is chosen it is reused on later
        // enables and language switches, so the same tip appears in each language.
        if (Utils.InitedStartAdvice == -1)
        {
            Utils.InitedStartAdvice = Random.Range(0, Utils.AdvicesCount);
        }
        
        // If the key is missing, the text is left empty instead of showing the raw key.
        string key = string.Format("TK_LOADERADVICE_{0}_NAME", Utils.InitedStartAdvice);
        if (Localization.IsKeyExist(key))
        {
            advice = Localization.CheckKey(key);
        }

        if (AdviceText != null)
        {
            AdviceText.text = advice;
        }
    }
    
    private int GetAdvicesCount()
    {
        int count = 0;
        // Probes indices 0, 1, 2, … and stops at the first missing key. With keys 0 to 4 present
        // it returns 5; a gap at index 2 would make it return 2.
        while (Localization.IsKeyExist(string.Format("TK_LOADERADVICE_{0}_NAME", count)))
        {
            count++;       
        }

        return count;
    }
    
    private void OnDisable()
    {
        // Unsubscribes only when a manager instance exists, rather than going through Instance
        // unconditionally.
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }
}
