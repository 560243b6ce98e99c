/*
 * Plays a chain of colour transitions on this object's UI Graphic. StartSwitch drops any running
 * chain and builds a new sequence with one tween per requested stage. Each tween snaps the colour
 * to its stage's source colour and fades to the target over time seconds. Skip ends the current
 * chain. Without a Graphic, Awake logs an error and leaves the sequence null, so StartSwitch and
 * Skip then do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;


public class ColorSwitch : MonoBehaviour
{
    public float time = 0.5f;
    public Color ColorStart;
    public Color ColorMiddle;
    public Color ColorEnd;

    private Sequence colorSwitchTweens;

    private Graphic thisGrafphic;
    private Color colorCurrent;

    private void Awake()
    {
        thisGrafphic = GetComponent<Graphic>();
        if (thisGrafphic == null)
        {
            Debug.LogErrorFormat("This [{0}] object does not contain grafic component", name);
            return;
        }

        if (colorSwitchTweens == null)
        {
            colorSwitchTweens = DOTween.Sequence().SetAutoKill(false);
        }
    }

    public void StartSwitch(List<StageSwitch> listStages)
    {
        if (colorSwitchTweens != null)
        {
            // Kill(true) completes the old chain first, so the graphic lands on its last target
            // colour before the new chain starts.
            colorSwitchTweens.Kill(true);
            colorSwitchTweens = DOTween.Sequence().SetAutoKill(false);

            colorCurrent = thisGrafphic.color;

            foreach (StageSwitch stage in listStages)
            {
                // Stages run back to back: with time 0.5, StartMiddle then MiddleEnd fades
                // ColorStart to ColorMiddle over the first half second, then on to ColorEnd over
                // the next.
                switch (stage)
                {
                    case StageSwitch.StartMiddle:
                        // The source colour is set in OnStart, when this step begins, not while
                        // the sequence is built. The fade therefore always starts from ColorStart,
                        // whatever colour the earlier step left.
                        colorSwitchTweens.Append(thisGrafphic.DOColor(ColorMiddle, time).OnStart(() =>
                            {
                                thisGrafphic.color = ColorStart;
                            }));

                        break;
                    case StageSwitch.StartEnd:
                        colorSwitchTweens.Append(thisGrafphic.DOColor(ColorEnd, time).OnStart(() =>
                            {
                                thisGrafphic.color = ColorStart;
                            }));
                        
                        break;
                    case StageSwitch.MiddleStart:
                        colorSwitchTweens.Append(thisGrafphic.DOColor(ColorStart, time).OnStart(() =>
                        {
                            thisGrafphic.color = ColorMiddle;
                        }));

                        break;
                    case StageSwitch.MiddleEnd:
                        colorSwitchTweens.Append(thisGrafphic.DOColor(ColorEnd, time).OnStart(() =>
                        {
                            thisGrafphic.color = ColorMiddle;
                        }));

                        break;
                    case StageSwitch.EndStart:
                        colorSwitchTweens.Append(thisGrafphic.DOColor(ColorStart, time).OnStart(() =>
                        {
                            thisGrafphic.color = ColorEnd;
                        }));
                        
                        break;
                    case StageSwitch.EndMiddle:
                        colorSwitchTweens.Append(thisGrafphic.DOColor(ColorMiddle, time).OnStart(() =>
                        {
                            thisGrafphic.color = ColorEnd;
                        }));
                        
                        break;
                    // None appends nothing, so it adds no time to the chain.
                    case StageSwitch.None:
                        break;
                    default:
                        Debug.Log("Stage switch color not found: " + stage);
                        break;
                }
            }
        }
    }

    public void Skip()
    {
        if (colorSwitchTweens != null)
        {
            // Completing jumps the graphic straight to the final stage's target colour.
            colorSwitchTweens.Kill(true);
        }

        if (thisGrafphic == null)
            return;
    }

    private void OnDestroy()
    {
        colorSwitchTweens.Kill(false);
    }
}
