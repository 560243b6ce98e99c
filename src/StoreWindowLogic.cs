/*
 * Runs a story dialogue made of localized lines, each shown on the left or right side with a
 * typewriter effect. If there is no animation map, Start prepares the first line right away. If
 * there is one, the first line appears when the map's first animation ends or on the first click.
 * Each OnClick completes the previous line's typing and shows the next line. With a map, the last
 * line also waits on a second map animation. Opening and closing are announced through the lobby's
 * story actions with TypeStore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Slash.Unity.DataBind.Core.Presentation;
using TextTypewriterEffect;
using UnityEngine;
using UnityEngine.UI;

public class StoreWindowLogic : MonoBehaviour
{
    public EStoreEvents TypeStore;
    
    public List<StoreText> StoreTexts = new List<StoreText>();
    
    public Text TextLeft;
    public Text TextRight;

    public GameObject PanelTextLeft;
    public GameObject PanelTextRight;
    
    public GameObject PanelPeopleLeft;
    public GameObject PanelPeopleRight;
    
    /// <summary>
    /// When assigned, text waits for the map's first animation, and the last line waits for its
    /// second animation.
    /// </summary>
    [Header("Анимационная карта (если есть)")]
    public GameObject AnimationMap;
    /// <summary>
    /// This class only ever hides it; its active state decides whether the last line plays the
    /// second animation or is shown.
    /// </summary>
    public GameObject RedDotAndSpeechBubble;

    public List<Image> LeftImages;
    public List<Image> RightImages;

    private int _count = 0;
    /// <summary>
    /// Set once the first line is displayed; until then a click prepares the story instead of
    /// advancing.
    /// </summary>
    private bool _prepareStory = false;
    /// <summary>
    /// Ensures the PlaySecond trigger is sent only once.
    /// </summary>
    private bool _finalStory = false;
    
    void Awake()
    {
        if (PanelPeopleLeft != null)
            PanelPeopleLeft.SetActive(false);
        if (PanelPeopleRight != null)
            PanelPeopleRight.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        if(RedDotAndSpeechBubble)
            RedDotAndSpeechBubble.SetActive(false);
        // With a map, both people panels stay hidden until the story is prepared.
        if (AnimationMap)
        {
            PanelPeopleLeft.SetActive(false);
            PanelPeopleRight.SetActive(false);
        }
        else
        {
            PrepareStory();
        }
        // OnClick later announces closing with the same store type.
        LobbySceneManager.Instance.ActionStoryWindowOpen.Invoke(TypeStore);
    }

    private void PrepareStory()
    {
        // Both people panels fade in, whichever side speaks first.
        SetActiveLeftPeople();
        SetActiveRightPeople();
        //скрытие изображений
        HideAllLeftImage();
        HideAllRightImage();
        if (TextLeft)
            TextLeft.text = string.Empty;
        if (TextRight)
            TextRight.text = string.Empty;
        if (PanelTextLeft)
            PanelTextLeft.SetActive(false);
        if (PanelTextRight)
            PanelTextRight.SetActive(false);
        CheckShowImage(_count);
        if (StoreTexts[0].Position == EPosition.Left)
        {
            if (PanelTextLeft)
                PanelTextLeft.SetActive(true);
            TextLeft.text = Localization.CheckKey(StoreTexts[0].KeyLocalize);
            TextTypewriterEffect.TextTypewriterEffect teffect = TextLeft.gameObject.AddComponent<TextTypewriterEffect.TextTypewriterEffect>();
            teffect.Speed = 3000;
            _count += 1;
        }
        if (StoreTexts[0].Position == EPosition.Right)
        {
            if (PanelTextRight)
                PanelTextRight.SetActive(true);
            TextRight.text = Localization.CheckKey(StoreTexts[0].KeyLocalize);
            TextTypewriterEffect.TextTypewriterEffect teffect = TextRight.gameObject.AddComponent<TextTypewriterEffect.TextTypewriterEffect>();
            teffect.Speed = 3000;
            _count += 1;
        }
        _prepareStory = true;
    }

    /// <summary>
    /// Lines without an image leave the current images as they are. A line with an image first
    /// hides the other images on its own side, then shows its image.
    /// </summary>
    private void CheckShowImage(int count)
    {
        //показ изображения если требуется
        if (StoreTexts[count].ShowImageInPosition)
        {
            if (StoreTexts[count].Position == EPosition.Left)
                HideAllLeftImage();
            if (StoreTexts[count].Position == EPosition.Right)
                HideAllRightImage();
            StoreTexts[count].ShowImageInPosition.gameObject.SetActive(true);
        }    
    }

    private void HideAllLeftImage()
    {
        foreach (Image img in LeftImages)
        {
            img.gameObject.SetActive(false);
        }
    }
    
    private void HideAllRightImage()
    {
        foreach (Image img in RightImages)
        {
            img.gameObject.SetActive(false);
        }
    }

    private void NextDialog()
    {
        
    }

    public void OnClick()
    {
        if (!_prepareStory)
        {
            PrepareStory();
            return;
        }
        
        if (_count < StoreTexts.Count)
        {
            if (AnimationMap && _count == StoreTexts.Count - 1 )
            {
                // While the red dot is inactive, a click on the last line goes to
                // PlaySecondAnimationMap and returns without showing text.
                if (!RedDotAndSpeechBubble.activeInHierarchy)
                {
                    PlaySecondAnimationMap();
                    return;
                }
                //отображение левых белиберд
                if (StoreTexts[_count].Position == EPosition.Left)
                {
                    SetActiveLeftPeople();
                }
                //отображение правых белиберд
                if (StoreTexts[_count].Position == EPosition.Right)
                {
                    SetActiveRightPeople();
                }
                // Stops the map's animator and hides the red dot before the final line is shown.
                AnimationMap.GetComponent<Animator>().enabled = false;
                RedDotAndSpeechBubble.SetActive(false);
            }
            
            CheckShowImage(_count);
            
            // _count - 1 is the line shown last; if its typewriter is still running, the full text
            // appears at once.
            if (StoreTexts[_count - 1].Position == EPosition.Left)
            {
                TextTypewriterEffect.TextTypewriterEffect tEffect = TextLeft.gameObject.GetComponent<TextTypewriterEffect.TextTypewriterEffect>();
                if (tEffect && !tEffect.IsComplete())
                {
                    tEffect.ShowAll();
                }
            }
            if (StoreTexts[_count - 1].Position == EPosition.Right)
            {
                TextTypewriterEffect.TextTypewriterEffect tEffect = TextRight.gameObject.GetComponent<TextTypewriterEffect.TextTypewriterEffect>();
                if (tEffect && !tEffect.IsComplete())
                {
                    tEffect.ShowAll();
                }
            }
            
            // The click advances at once, so the previous line is completed and replaced within
            // the same call.
            if (StoreTexts[_count].Position == EPosition.Left)
            {
                if (PanelTextLeft && !PanelTextLeft.activeInHierarchy)
                {
                    PanelTextLeft.SetActive(true);
                }
                TextTypewriterEffect.TextTypewriterEffect tEffect = TextLeft.gameObject.GetComponent<TextTypewriterEffect.TextTypewriterEffect>();
                if (tEffect)
                {
                    Destroy(tEffect);
                }
                TextLeft.text = Localization.CheckKey(StoreTexts[_count].KeyLocalize);
                TextLeft.gameObject.AddComponent<TextTypewriterEffect.TextTypewriterEffect>();
                _count += 1;
                return;
            }
            if (StoreTexts[_count].Position == EPosition.Right)
            {
                if (PanelTextRight && !PanelTextRight.activeInHierarchy)
                {
                    PanelTextRight.SetActive(true);
                }
                if (TextRight)
                {
                    TextTypewriterEffect.TextTypewriterEffect tEffect = TextRight.gameObject.GetComponent<TextTypewriterEffect.TextTypewriterEffect>();
                    if (tEffect)
                    {
                        Destroy(tEffect);
                    }
                    TextRight.text = Localization.CheckKey(StoreTexts[_count].KeyLocalize);
                    TextRight.gameObject.AddComponent<TextTypewriterEffect.TextTypewriterEffect>();
                    _count += 1;
                }
                else
                {
                    // With no right label assigned, the click logs an error and _count does not
                    // advance.
                    Debug.LogError("TextRight not set");
                }
                return;
            }
        }
        // Reached when _count has passed the last line, or when the current line's Position is
        // neither Left nor Right.
        LobbySceneManager.Instance.ActionStoryWindowClose.Invoke(TypeStore);
    }
    
    private void PlaySecondAnimationMap()
    {
        if(_finalStory)
            return;
        
        _finalStory = true;
        PanelPeopleLeft.SetActive(false);
        PanelPeopleRight.SetActive(false);
        
        // Hides both people panels and fires the map's PlaySecond trigger.
        Animator _animator = AnimationMap.GetComponent<Animator>();
        _animator.SetTrigger("PlaySecond");
    }
    
    /// <summary>
    /// Called through StoryAnimationMapHelper; does nothing if a click has already prepared the
    /// story.
    /// </summary>
    public void AnimationMapFirstEnd()
    {
        if (!_prepareStory)
            PrepareStory();
    }
    
    public void AnimationMapSecondEnd()
    {
        
    }

    private void SetActiveLeftPeople()
    {
        if (PanelPeopleLeft)
        {
            // Each image starts at alpha 0 and fades back to its own alpha over 0.5 s. The tween
            // is tagged with this so OnDisable can kill it. OnKill restores the original alpha
            // whether the fade completes or is killed.
            foreach (Image img in PanelPeopleLeft.GetComponentsInChildren<Image>())
            {
                Color initColor = img.color;
                float initAlpha = initColor.a;
                initColor.a = 0;
                img.color = initColor;
                img
                    .DOFade(initAlpha, 0.5f)
                    .SetEase(Ease.Linear)
                    .SetId(this)
                    .OnKill(() =>
                    {
                        initColor.a = initAlpha;
                        img.color = initColor;
                    });
            }
            PanelPeopleLeft.SetActive(true);
        }
    }

    private void SetActiveRightPeople()
    {
        if (PanelPeopleRight)
        {
            foreach (Image img in PanelPeopleRight.GetComponentsInChildren<Image>())
            {
                Color initColor = img.color;
                float initAlpha = initColor.a;
                initColor.a = 0;
                img.color = initColor;
                // The same as the left panel, but the fade lasts 1 second.
                img
                    .DOFade(initAlpha, 1)
                    .SetEase(Ease.Linear)
                    .SetId(this)
                    .OnKill(() =>
                    {
                        initColor.a = initAlpha;
                        img.color = initColor;
                    });
            }
            PanelPeopleRight.SetActive(true);
        }
    }

    void OnDisable()
    {
        // Kills every tween tagged with this component; their OnKill callbacks put the people
        // images back at their original alpha.
        DOTween.Kill(this);      
    }
}

/// <summary>
/// One dialogue line: its localization key, the side it appears on, and an optional image shown on
/// that side when the line is reached.
/// </summary>
[Serializable]
public class StoreText
{
    public string KeyLocalize;
    public EPosition Position;
    public Image ShowImageInPosition;
}
