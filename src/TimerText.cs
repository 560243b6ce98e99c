/*
 * Counts a slider down by frame time from 360 and writes the remaining time as minutes and seconds
 * into a text field, also copying it to timeForSession.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimerText : MonoBehaviour
{
    public GameObject panelGUI;
    public Text timeText;
    public Slider timerSlider;
    public bool testScaleTime20;
    int speedTime;

    public float timeForSession;

    void Start()
    {
        timerSlider.value = 360;

        if (testScaleTime20 == true)
        {
            // At 20 the slider value drops twenty times faster, so 360 units of it pass in 18
            // seconds of real time instead of 360.
            speedTime = 20;
        }
        else
        {
            speedTime = 1;
        }
    }    

    void Update()
    {
        if (timerSlider.value > 0)
            TimerPlay();
    }

    public void TimerPlay()
    {
        timerSlider.value -= Time.deltaTime * speedTime;
        timeForSession = timerSlider.value;
        timeText.text = Math.Truncate(timeForSession / 60).ToString("00") + ":" + Math.Truncate(timeForSession % 60).ToString("00");
    }
}
