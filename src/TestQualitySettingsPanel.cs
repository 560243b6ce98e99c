/*
 * Test panel that shows GameEnvironment's current quality in a Text label and sends increase or
 * decrease requests from two button handlers. Start writes the initial value and subscribes to
 * OnQualitySwitch, so after that the label is updated by the switch event, not by the button
 * calls.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Тестовая сущность для переключения параметров качества графики, добавлена только для целей тестирования.
/// </summary>
public class TestQualitySettingsPanel : MonoBehaviour
{
    public Text TextQuality;

    private void Start()
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.OnQualitySwitch += QualitySwitch;
        TextQuality.text = "Quality: " + MonoBehaviourSingleton<GameEnvironment>.Instance.CurrentQuality;
    }

    private void QualitySwitch(string quality)
    {
        TextQuality.text = "Quality: " + quality;
    }

    public void Button_IncreaseQuality()
    {
        Debug.Log("Button_IncreaseQuality");
        MonoBehaviourSingleton<GameEnvironment>.Instance.IncreaseQuality();
    }

    public void Button_DecreaseQuality()
    {
        Debug.Log("Button_DecreaseQuality");
        MonoBehaviourSingleton<GameEnvironment>.Instance.DecreaseQuality();
    }
}
