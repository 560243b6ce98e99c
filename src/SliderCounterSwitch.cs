/*
 * Animates a Slider on the same GameObject from CurrentValue to CountValue over `time` seconds
 * using a DOTween virtual float, with SetSlider as the per-step setter. SetCountAndRestart starts
 * a run from a given value by a given amount. Skip and SetSliderDefault jump straight to a value.
 * OnEnable replays the span between the two fields. Most ways of ending a run move CurrentValue up
 * to CountValue, so the two fields hold the slider's settled state between runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SliderCounterSwitch : MonoBehaviour
{
    [HideInInspector]
    public float CountValue;
    [HideInInspector]
    public float CurrentValue;

    public float time = 0.5f;

    Slider componentSlider;
    Tween floatTween;

    void Awake()
    {
        componentSlider = GetComponent<Slider>();
        if (componentSlider == null)
        {
            Debug.LogErrorFormat("This [{0}] object does not contain text component", name);
            return;
        }

    }

    public void ResetValues()
    {
        CountValue = 0f;
        CurrentValue = 0f;
    }

    public void SetCountAndRestart(float currentValue, float addValue)
    {
        // Killed before the new values are set, as its OnKill moves CurrentValue to the old target.
        if (floatTween != null)
            floatTween.Kill();

        CurrentValue = currentValue;
        // Example: currentValue 2 and addValue 3 give CountValue 5, so the slider runs from 2 to
        // 5.
        CountValue = currentValue + addValue;

        if (componentSlider == null)
            return;

        // DOTween auto-kills a finished tween, so OnKill fires both on completion and on an early
        // Kill.
        floatTween = DOVirtual.Float(CurrentValue, CountValue, time, SetSlider)
          .OnKill(() => CurrentValue = CountValue);
    }

    public void SetCountAndRestart(float currentValue, float addValue, System.Action complete)
    {
        // Killed before the new values are set, as its OnKill moves CurrentValue to the old target.
        if (floatTween != null)
            floatTween.Kill();

        CurrentValue = currentValue;
        CountValue = currentValue + addValue;

        if (componentSlider == null)
            return;

        // OnComplete fires only when the run reaches its end, not when Kill cuts it short.
        floatTween = DOVirtual.Float(CurrentValue, CountValue, time, SetSlider)
          .OnComplete(() => complete())
          .OnKill(() => CurrentValue = CountValue);
    }

    public void SetSlider(float value)
    {
        if (componentSlider == null)
            return;

        componentSlider.value = value;
    }

    public void SetSliderDefault(float value)
    {
        // Killed before the fields are set, so its OnKill cannot overwrite the new value with the
        // old target.
        if (floatTween != null)
            floatTween.Kill();

        CountValue = value;
        CurrentValue = value;

        if (componentSlider == null)
            return;

        componentSlider.value = value;
    }

    public void Skip()
    {
        CurrentValue = CountValue;

        if (componentSlider == null)
            return;

        if (floatTween != null)
            floatTween.Kill();

        componentSlider.value = CountValue;
    }

    void OnEnable()
    {
        if (componentSlider == null)
            return;

        if (floatTween != null)
            floatTween.Kill();

        // This run settles CurrentValue through OnComplete, so killing it early leaves
        // CurrentValue unchanged.
        floatTween = DOVirtual.Float(CurrentValue, CountValue, time, SetSlider)
            .OnComplete(() => CurrentValue = CountValue);
    }

    void OnDisable()
    {
        CurrentValue = CountValue;
        floatTween.Kill();
    }

    private void OnDestroy()
    {
        floatTween.Kill();
    }
}
