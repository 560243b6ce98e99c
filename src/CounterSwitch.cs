/*
 * Animates a UI Text counter from a start value to a target with DOTween, drawing each value
 * through Utils.SweetMoney with an optional percent sign. SetCountAndRestart builds a sequence
 * that scales the text up, counts, waits, then scales it back. Skip, SetTextDefault, OnDisable and
 * OnDestroy kill any running sequence. OnEnable restarts a plain count from CurrentResourses to
 * CountResourses. These two fields are shared state: Skip, SetTextDefault, OnDisable and the
 * sequence callbacks move CurrentResourses to CountResourses, so a later count starts from the
 * last target.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class CounterSwitch : MonoBehaviour
{
    /// <summary>
    /// Seconds for the counting tween only; the scale steps and pauses keep fixed lengths.
    /// </summary>
    public float time = 0.5f;
    public bool IsPercent;

    /// <summary>
    /// Target value that the count tweens toward.
    /// </summary>
    [HideInInspector]
    public float CountResourses;
    /// <summary>
    /// Start value of the next count.
    /// </summary>
    [HideInInspector]
    public float CurrentResourses;

    private Text _componentText;
    private Sequence _floatSequence;

    private void Awake()
    {
        _componentText = GetComponent<Text>();
        // Without a Text, later calls still update the two fields but skip drawing and tweening.
        if (_componentText == null)
        {
            Debug.LogErrorFormat("This [{0}] object does not contain text component", name);
            return;
        }

        _componentText.transform.localScale = Vector3.one;

        _componentText.text = string.Format("{0}{1}", Utils.SweetMoney(Mathf.RoundToInt(CurrentResourses)), IsPercent ? "%" : string.Empty);
    }

    public void ResetValues()
    {
        CountResourses = 0;
        CurrentResourses = 0;
    }

    /// <summary>
    /// Example: currentValue 100 and addValue 50 count 100 to 150; with default time the sequence
    /// runs delay plus 2.6 seconds.
    /// </summary>
    public void SetCountAndRestart(float currentValue, float addValue, float delay = 0, System.Action complete = null)
    {
        // Killed before the new values are set, as its OnKill moves CurrentResourses to the old target.
        if (_floatSequence != null)
        {
            _floatSequence.Kill();
        }

        CurrentResourses = currentValue;
        CountResourses = currentValue + addValue;

        if (_componentText == null)
        {
            return;
        }

        _floatSequence = DOTween.Sequence();
        // SetAutoKill(false) keeps the finished sequence in _floatSequence until a later Kill.
        // SetUpdate(true) uses unscaled time, so it plays while Time.timeScale is 0.
        _floatSequence.AppendInterval(delay)
            .Append(_componentText.transform.DOScale(1.15f, 0.3f))
            .AppendInterval(0.5f)
            .Append(DOVirtual.Float(CurrentResourses, CountResourses, time, SetText))
            .AppendInterval(1)
            .Append(_componentText.transform.DOScale(1, 0.3f))
            .OnComplete(() =>
            {
                if (complete != null)
                {
                    complete();
                }
            })
            .OnKill(() =>
            {
                _floatSequence = null;

                CurrentResourses = CountResourses;
            })
            .SetAutoKill(false)
            .SetUpdate(true);
    }

    public void SetText(float value)
    {
        if (_componentText == null)
        {
            return;
        }

        _componentText.text = string.Format("{0}{1}", Utils.SweetMoney(Mathf.RoundToInt(value)), IsPercent ? "%" : string.Empty);
    }

    public void SetTextDefault(float value)
    {
        if (_floatSequence != null)
        {
            _floatSequence.Kill();
        }

        CountResourses = value;
        CurrentResourses = value;

        if (_componentText == null)
        {
            return;
        }

        _componentText.text = string.Format("{0}{1}", Utils.SweetMoney(Mathf.RoundToInt(value)), IsPercent ? "%" : string.Empty);
    }

    public void Skip()
    {
        // Set before Kill, so the OnKill callback writes the same value.
        CurrentResourses = CountResourses;
        if (_floatSequence != null)
        {
            _floatSequence.Kill();
        }

        if (_componentText == null)
        {
            return;
        }

        _componentText.text = string.Format("{0}{1}", Utils.SweetMoney(Mathf.RoundToInt(CountResourses)), IsPercent ? "%" : string.Empty);
    }

    private void OnEnable()
    {
        if (_componentText == null)
        {
            return;
        }

        if (_floatSequence != null)
        {
            _floatSequence.Kill();
        }

        _floatSequence = DOTween.Sequence();
        _floatSequence.Append(DOVirtual.Float(CurrentResourses, CountResourses, time, SetText))
            .OnComplete(() =>
            {
                CurrentResourses = CountResourses;
            })
            .OnKill(() =>
            {
                _floatSequence = null;
            });
    }

    private void OnDisable()
    {
        // Syncing here means the next OnEnable tween starts and ends on the same value.
        CurrentResourses = CountResourses;
        if (_floatSequence != null)
        {
            _floatSequence.Kill();
        }
    }

    private void OnDestroy()
    {
        if (_floatSequence != null)
        {
            _floatSequence.Kill();
        }
    }
}
