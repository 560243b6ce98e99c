/*
 * Adds hover highlighting, press scaling, click sounds and an optional looping blink to a UI
 * Button found on this object or a parent. Awake hooks the Button's onClick and, when enabled,
 * adds pointer enter, exit, down and up entries to an EventTrigger on the button's object; those
 * handlers tween the colours or outline alpha of ButtonElementsToHighligh and the scale of
 * ButtonElemetsToScale with DOTween. Original colours are captured into a dictionary keyed by
 * element, either once in Start or at frame end after each enable, and every reset reads them
 * back, so resets do nothing until a capture has run. All colour tweens share one per-instance id,
 * so refresh, disable and destroy can kill them together.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Collections;

public class ButtonController : MonoBehaviour
{
	#region constants
	public const string TWEEN_BLINKING = "TWEEN_BLINKING";
	#endregion

	/// <summary>
	/// When true, Awake adds the pointer entries; when false, only onClick and the
	/// OnMouseEnter/OnMouseExit messages drive highlighting.
	/// </summary>
	public bool InitEventTrigger = true;
	/// <summary>
	/// When true, colours are recaptured at frame end after every OnEnable, and Start skips its own
	/// capture.
	/// </summary>
	public bool RefreshInitColorOnEnable = false;
	/// <summary>
	/// Gate checked by every pointer and mouse handler; SetActiveButton is what changes it.
	/// </summary>
	[HideInInspector]
	public bool IsButtonActive = true;
	public bool IsScaleAnimationOnClick = false;
	/// <summary>
	/// When true, SetActiveButton also copies its argument to Button.interactable.
	/// </summary>
	public bool IsSetInteractableAsActive = false;
	[HideInInspector]
	public EventTrigger EventTrigger = null;
	public ButtonSoundType ButtonSoundType = ButtonSoundType.NORMAL;
	/// <summary>
	/// Chooses which component's colour is saved and how each element is restored on reset.
	/// </summary>
	public ButtonHoverType ButtonHoverType = ButtonHoverType.COLORED;
	/// <summary>
	/// Chooses the highlight target; AUTO uses the second colour saved per element.
	/// </summary>
	public ElementColorType ElementHighlightType = ElementColorType.AUTO;

	/// <summary>
	/// Pressed scale; z stays 1 so only the 2D size shrinks.
	/// </summary>
	Vector3 _scaleSize = new Vector3(0.95f, 0.95f, 1f);
    float _scaleDuration = 0.2f;
    float _highlightDuration = 0.2f;

	public List<RectTransform> ButtonElemetsToScale;
	public List<RectTransform> ButtonElementsToHighligh;
	Button _button;
	bool _isHighlighted = false;
	ButtonSoundType _prevButtonSoundType;
	bool _isTriggerEventsInited = false;
	EventTrigger.Entry onButtonEnterTrigger;
	EventTrigger.Entry onButtonExitTrigger;
	EventTrigger.Entry onButtonDownTrigger;
	EventTrigger.Entry onButtonUpTrigger;

	/// <summary>
	/// Per element: [0] is the colour read at save time and restored on reset; [1] is filled only
	/// when ElementHighlightType is AUTO and otherwise keeps the default Color. Only elements that
	/// passed the save checks get an entry.
	/// </summary>
	Dictionary<RectTransform, Color[]> _elementsPrevSavedColor = new Dictionary<RectTransform, Color[]>();
	/// <summary>
	/// Made unique in Awake by appending the instance id, so killing tweens by this id never
	/// touches another button's tweens.
	/// </summary>
	string TweenColorId = "tween.color";

	Sequence _blinkSequence;

	/// <summary>
	/// Awake runs before this, so with the flag set the first capture is also done here through the
	/// coroutine.
	/// </summary>
	void OnEnable()
	{
		if (RefreshInitColorOnEnable)
		{
			RefreshInitColor();
		}
	}

	void Awake()
	{
		TweenColorId = string.Format("{0}_{1}", TweenColorId, GetInstanceID());
		// Prefers a Button on this object and otherwise takes one from a parent.
		_button = GetComponent<Button>()==null ? GetComponentInParent<Button>() : GetComponent<Button>();
		// Without a Button, nothing is registered; a Toggle on the object only suppresses the
		// warning.
		if (!_button)
		{
			if (!GetComponent<Toggle>())
			{
				Debug.LogWarning("Button or Toggle component didnt found for object: " + transform.name);
			}
			return;
		}

		// Kept so SetActiveButton(true) can bring the configured sound back after INACTIVE.
		_prevButtonSoundType = ButtonSoundType;
		_button.onClick.AddListener(OnClickButton);
		if (InitEventTrigger)
		{
			InitTriggerEvents();
		}
		// ICON hover adds outlines to the elements and forces ElementHighlightType to ICON.
		if (ButtonHoverType == ButtonHoverType.ICON)
		{
			AddOutlineToIcon ();
		}
	}

	void Start()
	{
		if (!RefreshInitColorOnEnable)
		{
			SaveHighlightElementsColors();
		}
	}

	/// <summary>
	/// Unity mouse message; applies the same gates as the EventTrigger enter handler.
	/// </summary>
	void OnMouseEnter() {
		if (ButtonElementsToHighligh == null)
		{
			return;
		}
		if (!IsButtonActive)
		{
			return;
		}
		HighlighElements();
	}

	void OnMouseExit() {
		if (ButtonElementsToHighligh == null)
		{
			return;
		}
		if (!IsButtonActive)
		{
			return;
		}
		ResetHighlightElements();
	}

	/// <summary>
	/// PointerEnter callback registered by InitTriggerEvents.
	/// </summary>
	void OnButtonEnter (BaseEventData evtData) 
	{ 
		if (ButtonElementsToHighligh == null)
		{
			return;
		}
		if (!IsButtonActive)
		{
			return;
		}
		HighlighElements();
	}

	void OnButtonExit(BaseEventData evtData) 
	{
		if (ButtonElementsToHighligh == null)
		{
			return;
		}
		if (!IsButtonActive)
		{
			return;
		}
		ResetHighlightElements();
	}

	/// <summary>
	/// A press on an inactive button never scales; if the Button is also not interactable, onClick
	/// will not fire, so the current sound type (INACTIVE after SetActiveButton(false)) is played
	/// here instead.
	/// </summary>
	void OnButtonDown(BaseEventData evtData)
	{
		if (ButtonElemetsToScale == null)
		{
			return;
		}
		if (!IsButtonActive)
		{
			if (!_button.interactable)
			{
				PlayButtonSound(ButtonSoundType);
			}
			return;
		}
		PlayScaleAnimation(true);
	}

	/// <summary>
	/// Returns the elements to Vector3.one on release.
	/// </summary>
	void OnButtonUp(BaseEventData evtData)
	{
		if (ButtonElemetsToScale == null)
		{
			return;
		}
		if (!IsButtonActive)
		{
			return;
		}
		PlayScaleAnimation(false);
	}
	 
	/// <summary>
	/// Each element gets its own sequence and null entries are skipped. true tweens to _scaleSize
	/// and false to Vector3.one; with isAutoScaleBack a second step goes the other way, e.g. (true,
	/// true) runs 0.95 over 0.2s, then 1 over 0.2s, 0.4s in all.
	/// </summary>
	void PlayScaleAnimation(bool isScaleUp, bool isAutoScaleBack = false)
	{
		foreach (RectTransform element in ButtonElemetsToScale)
		{
			if (element)
			{
				Sequence sequence = DOTween.Sequence();
				sequence.Append(element.DOScale(isScaleUp ? _scaleSize : Vector3.one, _scaleDuration));
				if (isAutoScaleBack)
				{
					sequence.Append(element.DOScale(!isScaleUp ? _scaleSize : Vector3.one, _scaleDuration));
				}
				sequence.Play();
			}
		}
	}

	/// <summary>
	/// Lets other code make the elements' current colours the new reset baseline, after killing any
	/// running colour tween.
	/// </summary>
	public void RefreshInitColor()
	{
		StartCoroutine(RefreshInitColorRoutine());
	}

	/// <summary>
	/// Reflects the last element processed: HighlighElement sets it and ResetElementColor clears
	/// it.
	/// </summary>
	public bool IsButtonHighlighted()
	{
		return _isHighlighted;
	}

	/// <summary>
	/// Registered on onClick in Awake; it also ends any blink, so BlinkHighlightingUntilClick stops
	/// on the first click.
	/// </summary>
	public void OnClickButton()
	{
		PlayButtonSound(ButtonSoundType);
		StopHighlightBlinking();
		if (IsScaleAnimationOnClick)
        {
			PlayScaleAnimation(true, true);
        }
	}

	/// <summary>
	/// Killing fires the sequence's OnKill, which resets the element colours.
	/// </summary>
	public void StopHighlightBlinking()
	{
		if(_blinkSequence != null && _blinkSequence.IsActive())
		{
			_blinkSequence.Kill();
		}
	}

	/// <summary>
	/// One loop is highlight, wait 0.5s (0.2 + 0.3), reset, wait 0.3s (0.2 + 0.1), so a cycle lasts
	/// 0.8s and repeats forever (-1 loops). A running blink is killed first, and its OnKill reset
	/// runs before the new one starts.
	/// </summary>
	public void BlinkHighlightingUntilClick()
	{
		if(_blinkSequence != null && _blinkSequence.IsActive())
		{
			_blinkSequence.Kill();
		}

		_blinkSequence = DOTween.Sequence();
		_blinkSequence.AppendCallback(HighlighElements).AppendInterval(_highlightDuration + 0.3f)
			.AppendCallback(()=>
			{
				ResetHighlightElements();
			}).AppendInterval(_highlightDuration+0.1f).SetLoops(-1).OnKill(()=>
			{
				ResetHighlightElements();
			});

	}

	/// <summary>
	/// On activation the sound is restored only if it is still INACTIVE, so a type set elsewhere is
	/// kept. Deactivation drops any highlight at once.
	/// </summary>
	public void SetActiveButton(bool isActive)
	{
		if (isActive)
		{
			ButtonSoundType = ButtonSoundType == ButtonSoundType.INACTIVE ? _prevButtonSoundType :
				ButtonSoundType;
			IsButtonActive = true;
		}
		else
		{
			ButtonSoundType = ButtonSoundType.INACTIVE;
			IsButtonActive = false;
			ResetHighlightElements(true);
		}
		if (IsSetInteractableAsActive)
		{
			_button.interactable = isActive;
		}
	}

	/// <summary>
	/// Killing first stops in-flight tweens from changing colours after capture; waiting for end of
	/// frame reads colours after the rest of this frame's updates.
	/// </summary>
	IEnumerator RefreshInitColorRoutine()
	{
		if (DOTween.IsTweening (TweenColorId))
		{
			DOTween.Kill (TweenColorId);
		}
		yield return new WaitForEndOfFrame ();
		SaveHighlightElementsColors ();
	}

	void PlayButtonSound(ButtonSoundType buttonType)
	{
		// Sound playback is handed to the SoundManager singleton.
		SoundManager.Instance.PlayButtonClick(buttonType);
	}

	/// <summary>
	/// Does nothing until at least one colour was saved. isImmediate assigns the saved state
	/// directly instead of tweening; SetActiveButton(false) and OnDisable use it.
	/// </summary>
	void ResetHighlightElements(bool isImmediate = false)
	{
		if (_elementsPrevSavedColor.Count > 0)
		{
			foreach (RectTransform element in ButtonElementsToHighligh)
			{
				ResetElementColor(element, isImmediate);	
			}
		}
	}

	/// <summary>
	/// Null entries are skipped inside HighlighElement.
	/// </summary>
	void HighlighElements()
	{
		foreach (RectTransform element in ButtonElementsToHighligh)
		{
			HighlighElement(element);
		}
	}

	void HighlighElement(RectTransform element)
	{
		if (element == null)
		{
			return;
		}
		_isHighlighted = true;
		// COLORED_* and COLORED_WHITE tween the Image to a fixed colour, TEXT_* tween the Text,
		// and ICON tweens only the outline alpha to 150/255, keeping its RGB.
		switch (ElementHighlightType)
		{
		case ElementColorType.COLORED_GREEN:
			element.GetComponent<Image>().DOColor(TypeColors.MONEY_GREEN_HIGHLIGHT.ColorForObject(), _highlightDuration).SetId(TweenColorId);
			break;
		case ElementColorType.COLORED_GOLD:
			element.GetComponent<Image>().DOColor(TypeColors.GOLD_YELLOW_HIGHLIGHT.ColorForObject(), _highlightDuration).SetId(TweenColorId);
			break;
		case ElementColorType.COLORED_BLUE:
			element.GetComponent<Image>().DOColor(TypeColors.NORMAL_BLUE_HIGHLIGHT.ColorForObject(), _highlightDuration).SetId(TweenColorId);
			break;
		case ElementColorType.COLORED_BLUE_ALPHA:
			element.GetComponent<Image>().DOColor(TypeColors.NORMAL_BLUE_ALPHA.ColorForObject(), _highlightDuration).SetId(TweenColorId);
			break;
		case ElementColorType.COLORED_RED:
			element.GetComponent<Image>().DOColor(TypeColors.NORMAL_RED_HIGHLIGHT.ColorForObject(), _highlightDuration).SetId(TweenColorId);
			break;
		case ElementColorType.COLORED_GRAY:
			element.GetComponent<Image>().DOColor(TypeColors.NORMAL_GRAY_HIGHLIGHT.ColorForObject(), _highlightDuration).SetId(TweenColorId);
			break;
		case ElementColorType.COLORED_WHITE:
			element.GetComponent<Image>().DOColor(Color.white, _highlightDuration).SetId(TweenColorId);
			break;
		case ElementColorType.TEXT_WHITE:
			element.GetComponent<Text>().DOColor(TypeColors.WHITE_ALFA75.ColorForObject(), _highlightDuration).SetId(TweenColorId);
			break;
		case ElementColorType.TEXT_RED:
			element.GetComponent<Text>().DOColor(TypeColors.NORMAL_RED_HIGHLIGHT.ColorForObject(), _highlightDuration).SetId(TweenColorId);
			break;
		case ElementColorType.ICON:
			DOTween.ToAlpha(()=>element.GetComponent<Outline> ().effectColor, x=>element.GetComponent<Outline> ().effectColor = x,
				150 / 255f, _highlightDuration).SetId(TweenColorId);
			break;
		case ElementColorType.AUTO:
			// Text is checked before Outline, then Image, so an element holding both Text and
			// Image gets its text tinted. Only elements with a saved entry change, using entry
			// [1].
			if (element.GetComponent<Text>())
			{
				if (_elementsPrevSavedColor.ContainsKey(element))
				{
					element.GetComponent<Text>().DOColor(_elementsPrevSavedColor[element][1],_highlightDuration).SetEase(Ease.InOutCubic).SetId(TweenColorId);
				}
			}
			else if( element.GetComponent<Outline> ())
            {
                // Outline alpha goes to 135/255 here, lower than the ICON case.
                DOTween.ToAlpha(() => element.GetComponent<Outline>().effectColor, x => element.GetComponent<Outline>().effectColor = x, 135f / 255f, _highlightDuration).SetEase(Ease.InOutCubic).SetId(TweenColorId);
            }
            else if (element.GetComponent<Image>())
			{
				if (_elementsPrevSavedColor.ContainsKey(element))
				{
					element.GetComponent<Image>().DOColor(_elementsPrevSavedColor[element][1],_highlightDuration).SetEase(Ease.InOutCubic).SetId(TweenColorId);
				}
			} else
			{
				Debug.LogError(transform.name + " Can't highlight " + element.name + " - no Outline,Image or Text component for type AUTO.");
			}
			break;
		}
	}

	/// <summary>
	/// Restoring follows ButtonHoverType, not ElementHighlightType. Outlines always fade to alpha 0
	/// rather than to a saved colour; Images and Texts go back to saved entry [0].
	/// </summary>
	void ResetElementColor(RectTransform element, bool isImmediate)
	{
		if (element == null)
		{
			return;
		}
		_isHighlighted = false;
		Image img = element.GetComponent<Image>();
		Text text = element.GetComponent<Text>();
		Outline iconOutline = element.GetComponent<Outline>();
		switch (ButtonHoverType)
		{
		case ButtonHoverType.COLORED_AND_ICON:
			// Outline is tried before Image, the same order SaveHighlightElementsColors uses, so
			// the saved entry matches the component being reset.
			if (iconOutline != null)
			{
				Color color = iconOutline.effectColor;
				if (isImmediate)
				{
					color.a = 0f;
					iconOutline.effectColor = color;
				}
				else
				{
					DOTween.ToAlpha(() => iconOutline.effectColor, x => iconOutline.effectColor = x, 0, _highlightDuration).SetId(TweenColorId);
				}
			}
			else if (img)
			{
				if (isImmediate)
				{
					img.color = _elementsPrevSavedColor[element][0];
				}
				else
				{
					img.DOColor(_elementsPrevSavedColor[element][0],_highlightDuration).SetId(TweenColorId);
				}
			}
			break;
		// Text before Image, the same order used when saving.
		case ButtonHoverType.COLORED_AND_TEXT:
			if (text)
			{
				if (isImmediate)
				{
					text.color = _elementsPrevSavedColor[element][0];
				}
				else
				{
					text.DOColor(_elementsPrevSavedColor[element][0],_highlightDuration).SetEase(Ease.InCubic).SetId(TweenColorId);
				}
			}
			else if (img)
			{
				if (isImmediate)
				{
					img.color = _elementsPrevSavedColor[element][0];
				}
				else
				{
					img.DOColor(_elementsPrevSavedColor[element][0],_highlightDuration).SetEase(Ease.InCubic).SetId(TweenColorId);
				}
			}
			break;
		case ButtonHoverType.COLORED:
			if (isImmediate)
			{
				img.color = _elementsPrevSavedColor[element][0];
			}
			else
			{
				img.DOColor(_elementsPrevSavedColor[element][0],_highlightDuration).SetEase(Ease.InCubic).SetId(TweenColorId);
			}
			break;
		case ButtonHoverType.TEXT:
			if (isImmediate)
			{
				text.color = _elementsPrevSavedColor[element][0];
			}
			else
			{
				text.DOColor(_elementsPrevSavedColor[element][0],_highlightDuration).SetEase(Ease.InCubic).SetId(TweenColorId);
			}
			break;
		case ButtonHoverType.ICON:
			if (iconOutline != null)
			{
				Color color = iconOutline.effectColor;
				if (isImmediate)
				{
					color.a = 0f;
					iconOutline.effectColor = color;
				}
				else
				{
					DOTween.ToAlpha(() => iconOutline.effectColor, x => iconOutline.effectColor = x, 0, _highlightDuration).SetId(TweenColorId);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Kills first so a running tween cannot overwrite the immediate reset, leaving elements at
	/// their saved colours while disabled.
	/// </summary>
	void OnDisable()
	{
        if (DOTween.IsTweening(TweenColorId))
		{
			DOTween.Kill(TweenColorId);
		}
		ResetHighlightElements(true);
	}

    /// <summary>
    /// The flag stops repeat calls from adding duplicate entries. An existing EventTrigger on the
    /// button's object is reused, and that object may be a parent. The entries are kept in fields
    /// so OnDestroy can remove exactly these.
    /// </summary>
    void InitTriggerEvents()
    {
        if (_isTriggerEventsInited)
        {
            return;
        }
        onButtonEnterTrigger = new EventTrigger.Entry();
        onButtonEnterTrigger.eventID = EventTriggerType.PointerEnter;
        onButtonEnterTrigger.callback.RemoveAllListeners();
        onButtonEnterTrigger.callback.AddListener(OnButtonEnter);

        onButtonExitTrigger = new EventTrigger.Entry();
        onButtonExitTrigger.eventID = EventTriggerType.PointerExit;
        onButtonExitTrigger.callback.RemoveAllListeners();
        onButtonExitTrigger.callback.AddListener(OnButtonExit);

        onButtonDownTrigger = new EventTrigger.Entry();
        onButtonDownTrigger.eventID = EventTriggerType.PointerDown;
        onButtonDownTrigger.callback.RemoveAllListeners();
        onButtonDownTrigger.callback.AddListener(OnButtonDown);

        onButtonUpTrigger = new EventTrigger.Entry();
        onButtonUpTrigger.eventID = EventTriggerType.PointerUp;
        onButtonUpTrigger.callback.RemoveAllListeners();
        onButtonUpTrigger.callback.AddListener(OnButtonUp);

        if (_button.gameObject.GetComponent<EventTrigger>())
        {
            EventTrigger = _button.gameObject.GetComponent<EventTrigger>();
        }
        else
        {
            EventTrigger = _button.gameObject.AddComponent<EventTrigger>();
        }

        EventTrigger.triggers.Add(onButtonEnterTrigger);
        EventTrigger.triggers.Add(onButtonExitTrigger);
        EventTrigger.triggers.Add(onButtonDownTrigger);
        EventTrigger.triggers.Add(onButtonUpTrigger);
        _isTriggerEventsInited = true;
    }

	/// <summary>
	/// Virtual so subclasses can extend teardown. It removes only this component's entries from the
	/// EventTrigger, which can outlive it when it sits on a parent.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (_button)
		{
			_button.onClick.RemoveListener(OnClickButton);
		}
		if (onButtonEnterTrigger != null)
		{
			onButtonEnterTrigger.callback.RemoveAllListeners();
		}
		if (onButtonExitTrigger != null)
		{
			onButtonExitTrigger.callback.RemoveAllListeners();
		}
		if (onButtonDownTrigger != null)
		{
			onButtonDownTrigger.callback.RemoveAllListeners();
		}
		if (onButtonUpTrigger != null)
		{
			onButtonUpTrigger.callback.RemoveAllListeners();
		}
		if (EventTrigger)
		{
			EventTrigger.triggers.Remove(onButtonEnterTrigger);
			EventTrigger.triggers.Remove(onButtonExitTrigger);
			EventTrigger.triggers.Remove(onButtonDownTrigger);
			EventTrigger.triggers.Remove(onButtonUpTrigger);
		}
        if (DOTween.IsTweening(TweenColorId))
        {
            DOTween.Kill(TweenColorId);
        }
	}

	/// <summary>
	/// Gives each element without an Outline a white outline at alpha 0, offset (1, -1). Outlines
	/// that already exist are left untouched. useGraphicAlpha is false so the outline's own alpha
	/// is not scaled by the graphic's alpha, which the alpha tweens rely on.
	/// </summary>
	void AddOutlineToIcon ()
	{
		if (ButtonElementsToHighligh == null || (ButtonElementsToHighligh != null && ButtonElementsToHighligh.Count <= 0))
		{
			return;
		}

		foreach (RectTransform element in ButtonElementsToHighligh)
		{
			if(element == null || (element != null && element.GetComponent<Outline>()))
			{
				continue;
			}

			Outline outline = element.gameObject.AddComponent<Outline> ();
            outline.effectColor = new Color(1f, 1f, 1f, 0f);
			outline.effectDistance = new Vector2 (1f, -1f);
			outline.useGraphicAlpha = false;
		}
		// Reached only when the list is non-empty; highlighting then always uses the ICON outline
		// tween.
		ElementHighlightType = ElementColorType.ICON;
	}

	/// <summary>
	/// Clears and rebuilds the whole map. In COLORED and TEXT mode an element missing its component
	/// logs and returns, leaving every later element unsaved. The other modes log and move on to
	/// the next element.
	/// </summary>
	void SaveHighlightElementsColors()
	{
		if (ButtonElementsToHighligh == null || (ButtonElementsToHighligh != null && ButtonElementsToHighligh.Count <= 0))
		{
			return;
		}

		if (_elementsPrevSavedColor.Count > 0)
		{
			_elementsPrevSavedColor.Clear();
		}

		foreach (RectTransform element in ButtonElementsToHighligh)
		{
			if (element == null)
			{
				continue;
			}
			Color[] colorsArr = new Color[2];

			switch (ButtonHoverType)
			{
				case ButtonHoverType.COLORED:
				if (!element.GetComponent<Image>())
				{
					Debug.LogError(transform.name +" colored button element [" + element.name + "] doesnt have Image component.");
					return;
				}
				Color _img = element.GetComponent<Image>().color;
				colorsArr[0] = _img;
				if (ElementHighlightType == ElementColorType.AUTO)
				{
					colorsArr[1] = GetAutoHighlightColorFrom(_img);
				}
				_elementsPrevSavedColor.Add(element, colorsArr);
			    break;
				case ButtonHoverType.TEXT:
				if (!element.GetComponent<Text>())
				{
					Debug.LogError(transform.name +" text button element [" + element.name + "] doesnt have Text component.");
					return;
				}
				colorsArr[0] = element.GetComponent<Text>().color;
				if (ElementHighlightType == ElementColorType.AUTO)
				{
					colorsArr[1] = GetAutoHighlightColorFrom(colorsArr[0]);
				}
				_elementsPrevSavedColor.Add(element, colorsArr);
				break;
				case ButtonHoverType.ICON:
				// Only [0] is saved here, since ICON highlighting never reads [1].
				colorsArr[0] = element.GetComponent<Outline>().effectColor;
				_elementsPrevSavedColor.Add(element, colorsArr);
				break;
				case ButtonHoverType.COLORED_AND_ICON:
				if (element.GetComponent<Outline>())
				{
					colorsArr[0] = element.GetComponent<Outline>().effectColor;
					_elementsPrevSavedColor.Add(element, colorsArr);
				}
				else if (element.GetComponent<Image>())
				{
					Color _img1 = element.GetComponent<Image>().color;
					colorsArr[0] = _img1;
					if (ElementHighlightType == ElementColorType.AUTO)
					{
						colorsArr[1] = GetAutoHighlightColorFrom(_img1);
					}
					_elementsPrevSavedColor.Add(element, colorsArr);
				}
				else
				{
					Debug.LogError(transform.name +" can't find for " + element.name + " Image or Outline component for type " + ButtonHoverType);
				}
				break;
				case ButtonHoverType.COLORED_AND_TEXT:
				if (element.GetComponent<Text>())
				{
					colorsArr[0] = element.GetComponent<Text>().color;
					if (ElementHighlightType == ElementColorType.AUTO)
					{
						colorsArr[1] = GetAutoHighlightColorFrom(colorsArr[0]);
					}
					_elementsPrevSavedColor.Add(element, colorsArr);
				}
				else if (element.GetComponent<Image>())
				{
					Color _img2 = element.GetComponent<Image>().color;
					colorsArr[0] = _img2;
					if (ElementHighlightType == ElementColorType.AUTO)
					{
						colorsArr[1] = GetAutoHighlightColorFrom(_img2);
					}
					_elementsPrevSavedColor.Add(element, colorsArr);
				}
				else
				{
					Debug.LogError(transform.name +" can't find for " + element.name + " Image or Text component for type " + ButtonHoverType);
				}
				break;
			}
		}
    }

	/// <summary>
	/// Maps five palette base colours to their highlight variants and white to WHITE_ALFA75. Any
	/// other colour falls back to Color.white, e.g. NORMAL_BLUE gives NORMAL_BLUE_HIGHLIGHT while
	/// an unlisted colour highlights to plain white.
	/// </summary>
	Color GetAutoHighlightColorFrom(Color initColor)
	{
		Color resultColor = Color.white;
		if (initColor == TypeColors.MONEY_GREEN.ColorForObject())
		{
			resultColor = TypeColors.MONEY_GREEN_HIGHLIGHT.ColorForObject();
		}
		else if (initColor == TypeColors.GOLD_YELLOW.ColorForObject())
		{
			resultColor = TypeColors.GOLD_YELLOW_HIGHLIGHT.ColorForObject();
		}
		else if (initColor == TypeColors.NORMAL_BLUE.ColorForObject())
		{
			resultColor = TypeColors.NORMAL_BLUE_HIGHLIGHT.ColorForObject();
		}
		else if (initColor == TypeColors.NORMAL_RED.ColorForObject())
		{
			resultColor = TypeColors.NORMAL_RED_HIGHLIGHT.ColorForObject();
		}
		else if (initColor == TypeColors.NORMAL_GRAY.ColorForObject())
		{
			resultColor = TypeColors.NORMAL_GRAY_HIGHLIGHT.ColorForObject();
		}
		else if (initColor == Color.white)
		{
			resultColor = TypeColors.WHITE_ALFA75.ColorForObject();
		}
		return resultColor;
	}
}
