/*
 * Draws attention to a UI element by playing a particle system and looping four arrows out and
 * back with DOTween. OnEnable hooks the optional button and input field, then either starts the
 * effect or hides the arrows and particles. A click or a text change stops the effect when
 * IsDisableOnButtonClick is set. Turning the effect on builds one endless sequence per active
 * arrow, tagged with this component as id. Turning it off kills tweens by that id and nulls the
 * sequence fields so the next start rebuilds them. OnDestroy stops the effect and unhooks the
 * listeners.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIAttentionEffectComponent : MonoBehaviour
{
    public ParticleSystem Particles;

    public RectTransform LeftArrow;
    public RectTransform TopArrow;
    public RectTransform RightArrow;
    public RectTransform BottomArrow;

    public bool IsActivateOnStart;
    /// <summary>
    /// Distance each arrow travels out from its start: left and bottom arrows go minus this, top
    /// and right go plus.
    /// </summary>
    public float ArrowsMoveOffset = 10;
    public bool IsDisableOnButtonClick = true;
    /// <summary>
    /// Both speeds are tween durations, so larger values make the arrow move more slowly.
    /// </summary>
    public float ArrowsMoveInSpeed = 0.5f;
    public float ArrowsMoveOutSpeed = 0.5f;
    public Button EffectButton;
    public InputField EffectInputField;

    Sequence _leftArrowSequence;
    Sequence _topArrowSequence;
    Sequence _rightArrowSequence;
    Sequence _bottomArrowSequnce;

    bool _isEffectActive;

    void OnEnable()
    {
        if (EffectButton != null)
            EffectButton.onClick.AddListener(OnButtonClick);

        if (EffectInputField != null)
            EffectInputField.onValueChanged.AddListener(OnInputFieldValue);

        if (IsActivateOnStart)
            SetEffectActive(true);
        else
        {
            // Hides only when no effect is running, so re-enabling keeps an already started effect
            // visible.
            if (!_isEffectActive) SetEnabledElements(false);
        }
    }

    void OnButtonClick()
    {
        if (IsDisableOnButtonClick)
            if (_isEffectActive)
                SetEffectActive(false);
    }

    void OnInputFieldValue(string val)
    {
        OnButtonClick();
    }

    public void SetEffectActive(bool isActive)
    {
        SetEnabledElements(isActive);
        if (isActive)
        {
            // The null check stops repeat activations from stacking sequences, and inactive arrows
            // get none. Example: a start x of 100 with offset 10 moves to 90 over
            // ArrowsMoveOutSpeed, back to 100 over ArrowsMoveInSpeed, then loops forever.
            if (_leftArrowSequence == null && LeftArrow.gameObject.activeSelf)
            {
                _leftArrowSequence = DOTween.Sequence();
                float startPos = LeftArrow.anchoredPosition.x;
                _leftArrowSequence.Join(LeftArrow.DOAnchorPosX(startPos - ArrowsMoveOffset, ArrowsMoveOutSpeed, false))
                    .Append(LeftArrow.DOAnchorPosX(startPos, ArrowsMoveInSpeed, false)).SetLoops(-1).SetId(this);
            }
            if (_topArrowSequence == null && TopArrow.gameObject.activeSelf)
            {
                _topArrowSequence = DOTween.Sequence();
                float startPos = TopArrow.anchoredPosition.y;
                _topArrowSequence.Join(TopArrow.DOAnchorPosY(startPos + ArrowsMoveOffset, ArrowsMoveOutSpeed, false))
                    .Append(TopArrow.DOAnchorPosY(startPos, ArrowsMoveInSpeed, false)).SetLoops(-1).SetId(this);
            }
            if (_rightArrowSequence == null && RightArrow.gameObject.activeSelf)
            {
                _rightArrowSequence = DOTween.Sequence();
                float startPos = RightArrow.anchoredPosition.x;
                _rightArrowSequence.Join(RightArrow.DOAnchorPosX(startPos + ArrowsMoveOffset, ArrowsMoveOutSpeed, false))
                    .Append(RightArrow.DOAnchorPosX(startPos, ArrowsMoveInSpeed, false)).SetLoops(-1).SetId(this);
            }
            if (_bottomArrowSequnce == null && BottomArrow.gameObject.activeSelf)
            {
                _bottomArrowSequnce = DOTween.Sequence();
                float startPos = BottomArrow.anchoredPosition.y;
                _bottomArrowSequnce.Join(
                    BottomArrow.DOAnchorPosY(startPos - ArrowsMoveOffset, ArrowsMoveOutSpeed, false))
                    .Append(BottomArrow.DOAnchorPosY(startPos, ArrowsMoveInSpeed, false)).SetLoops(-1).SetId(this);
            }
        
        }
        else
        {
            // Killing by this id also ends any other tween given this component as its id.
            if (DOTween.IsTweening(this))
                DOTween.Kill(this);
            _leftArrowSequence = null;
            _rightArrowSequence = null;
            _topArrowSequence = null;
            _bottomArrowSequnce = null;
        }
        _isEffectActive = isActive;
    }

    void SetEnabledElements(bool isEnabled)
    {
        // All four arrows need an Image and Particles must be set; images are toggled even on
        // arrows whose objects are inactive.
        List<Image> images = new List<Image>();
        images.Add(LeftArrow.GetComponent<Image>());
        images.Add(RightArrow.GetComponent<Image>());
        images.Add(TopArrow.GetComponent<Image>());
        images.Add(BottomArrow.GetComponent<Image>());

        if (isEnabled)
        {
            if(Particles.gameObject.activeSelf)
                Particles.Play();
        }
        else
        {
            if (Particles.gameObject.activeSelf)
                Particles.Stop();
        }

        images.ForEach(img => img.enabled = isEnabled);
    }

    void OnDestroy()
    {
        SetEffectActive(false);
        if (EffectButton != null)
            EffectButton.onClick.RemoveListener(OnButtonClick);

        if (EffectInputField != null)
            EffectInputField.onValueChanged.RemoveListener(OnInputFieldValue);
    }
}
