/*
 * Shows the win panel. It pauses the game, plays the win sound and animation, and counts the
 * reward up from 0 on a label over one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class WinScreen : MonoBehaviour
{
    public Text money;
    public Animator anim;
    int reward;

    float money_anim_time = 1f;

    [ContextMenu("Show")]
    public void Show(int reward)
    {
        GameManager.instance.Pause();
        gameObject.SetActive(true);
        AudioManager.instance.PlaySound("win");
        this.reward = reward;
        anim.Play("WinScreen");
        AE_ShowMoney();
    }

    public void AE_ShowMoney()
    {
        StartCoroutine("cr_MoneyTick");
    }

    /// <summary>
    /// Uses unscaled time so the count keeps running after Pause. With a reward of 200, half a
    /// second in shows 100. Since the loop ends before t reaches the full time, the exact reward is
    /// written afterwards.
    /// </summary>
    IEnumerator cr_MoneyTick ()
    {
        float t = 0f;
        int val_at_tick = 0;
        while (t < money_anim_time)
        {
            float percent = t / money_anim_time;
            val_at_tick = (int)(reward * percent);
            money.text = val_at_tick.ToString();
            t += Time.unscaledDeltaTime;
            yield return null;
        }

        money.text = reward.ToString();
    }
}
