/*
 * Plays a chain of scale transitions on this transform. StartSwitch completes and kills any
 * running chain, then builds a new sequence with one tween per requested stage. Each tween snaps
 * the local scale to its stage's source scale and scales to the target over time seconds. Skip
 * completes the chain, so the transform ends at the last target scale.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;


public class ScaleBlinkSwitch : MonoBehaviour
{
    public float time = 0.5f;

    public Vector3 ScaleStart;
    public Vector3 ScaleMiddle;
    public Vector3 ScaleEnd;

    private Sequence scaleSwitchTweens;
    private Transform scaleCurrent;

    private void Awake()
    {
        if (scaleSwitchTweens == null)
        {
            scaleSwitchTweens = DOTween.Sequence().SetAutoKill(false);
        }
    }

    public void StartSwitch(List<StageSwitch> listStages)
    {
        if (scaleSwitchTweens != null)
        {
            // Kill(true) completes the previous chain first, leaving the transform at its last
            // target scale.
            scaleSwitchTweens.Kill(true);
            scaleSwitchTweens = DOTween.Sequence().SetAutoKill(false);

            scaleCurrent = transform;

            // Example: with time 0.5, StartEnd then EndStart goes from ScaleStart to ScaleEnd in
            // 0.5 seconds and back over the next 0.5, a full blink in one second.
            foreach (StageSwitch stage in listStages)
            {
                switch (stage)
                {
                    case StageSwitch.StartMiddle:
                        scaleSwitchTweens.Append(transform.DOScale(ScaleMiddle, time).OnStart(() =>
                            {
                                // Set inside OnStart so the scale snaps when this step begins, not
                                // while the sequence is being built.
                                transform.localScale = ScaleStart;
                            }));

                        break;
                    case StageSwitch.StartEnd:
                        scaleSwitchTweens.Append(transform.DOScale(ScaleEnd, time).OnStart(() =>
                            {
                                transform.localScale = ScaleStart;
                            }));

                        break;
                    case StageSwitch.MiddleStart:
                        scaleSwitchTweens.Append(transform.DOScale(ScaleStart, time).OnStart(() =>
                        {
                            transform.localScale = ScaleMiddle;
                        }));

                        break;
                    case StageSwitch.MiddleEnd:
                        scaleSwitchTweens.Append(transform.DOScale(ScaleEnd, time).OnStart(() =>
                        {
                            transform.localScale = ScaleMiddle;
                        }));

                        break;
                    case StageSwitch.EndStart:
                        scaleSwitchTweens.Append(transform.DOScale(ScaleStart, time).OnStart(() =>
                        {
                            transform.localScale = ScaleEnd;
                        }));

                        break;
                    case StageSwitch.EndMiddle:
                        scaleSwitchTweens.Append(transform.DOScale(ScaleMiddle, time).OnStart(() =>
                        {
                            transform.localScale = ScaleEnd;
                        }));

                        break;
                    // None adds no step and no time.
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
        if (scaleSwitchTweens != null)
        {
            // Kill(true) runs the chain to its end rather than stopping mid-scale.
            scaleSwitchTweens.Kill(true);
        }

        if (transform == null)
            return;
    }

    private void OnDestroy()
    {
        scaleSwitchTweens.Kill(false);
    }
}
