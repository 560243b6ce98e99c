/*
 * Keeps a typewriter effect component on the dialog text object only while this helper is enabled.
 * Enabling adds one if the object has none, and disabling destroys it, so each enable after a
 * disable starts with a new component.
 */
using TextTypewriterEffect;
using UnityEngine;
using UnityEngine.UI;

public class BattleTutorialDialogHelper : MonoBehaviour
{
    /// <summary>
    /// Ссылка на текст диалога
    /// </summary>
    public Text TextDailog;

    private void OnEnable()
    {
        TextTypewriterEffect.TextTypewriterEffect textEffect= TextDailog.gameObject.GetComponent<TextTypewriterEffect.TextTypewriterEffect>();
        if (!textEffect)
        {
            TextTypewriterEffect.TextTypewriterEffect effect = TextDailog.gameObject.AddComponent<TextTypewriterEffect.TextTypewriterEffect>();
        }
    }

    private void OnDisable()
    {
        TextTypewriterEffect.TextTypewriterEffect textEffect= TextDailog.gameObject.GetComponent<TextTypewriterEffect.TextTypewriterEffect>();
        if (textEffect)
        {
            Destroy(textEffect);
        }
    }
}
