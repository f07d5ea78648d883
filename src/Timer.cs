/*
 * Counts seconds down on a UI label in mm:ss form. The countdown runs only while timerActive is
 * true, and at zero it raises TimeRunOut. Its own handler for that event ends the free-ride task
 * as lost unless missionComplete is set, in which case it hides the timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public event Action TimeRunOut;


    public Text timerText;
    public GameObject timerObj;
    public float residualTime;
    public bool timerActive;


    private void Start()
    {
        timerText.gameObject.SetActive(false);
        timerObj.SetActive(false);
        timerActive = false;
        TimeRunOut += OnTimeRunOut;
    }

    /// <summary>
    /// timerActive must be set before the countdown starts, because CountDown stops at its first
    /// check when it is false.
    /// </summary>
    public void StartTimer(int timeRunOut)
    {
        timerText.gameObject.SetActive(true);
        timerObj.SetActive(true);
        timerActive = true;
        StartCountDown(timeRunOut);
    }

    public void StopTimer()
    {
        timerText.gameObject.SetActive(true);
        timerObj.SetActive(false);
        timerActive = false;
    }

    void PlayerCompletedMission()
    {
        missionComplete = true;
    }

    private void OnTimeRunOut()
    {
        if (!missionComplete)
            GameManager.instance.FreeRideTaskLose();
        else
            gameObject.SetActive(false);
    }

    public void StartCountDown(float seconds)
    {
        residualTime = seconds;
        TimeSpan t = TimeSpan.FromSeconds(residualTime);
        // TimeSpan.Minutes holds only the minutes within the hour, so 75 s shows 01:15 but 3700 s
        // shows 01:40.
        timerText.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        // An earlier countdown still in its wait after StopTimer ends here, so only one counts down.
        StopAllCoroutines();
        StartCoroutine(CountDown());
    }

    /// <summary>
    /// Waits first and then decrements by one, so 2.5 s goes to 1.5, then 0.5, then -0.5, which
    /// UpdateText clamps to 0. A start value of 0 raises TimeRunOut at once without waiting.
    /// </summary>
    IEnumerator CountDown()
    {
        while (residualTime > 0)
        {
            if (timerActive)
            {
                yield return new WaitForSeconds(1f);
                residualTime--;
                UpdateText();
            }
            else
            {
                yield break;
            }
        }

        // Stopping the timer ends the loop through the yield break, so TimeRunOut is raised only
        // for a countdown that ran down while active.
        if (residualTime <= 0 && timerActive)
        {
            TimeRunOut();
        }
    }

    void UpdateText()
    {
        if (residualTime < 0)
        {
            residualTime = 0;
        }
        TimeSpan t = TimeSpan.FromSeconds(residualTime);
        timerText.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
    }
    public void AddTime(float amountOfTime)
    {
        // Added time takes effect at the next tick, when the label is also refreshed.
        residualTime += amountOfTime;
    }

    bool missionComplete = false;
    public int[] levels;
    public float[] time;
}
