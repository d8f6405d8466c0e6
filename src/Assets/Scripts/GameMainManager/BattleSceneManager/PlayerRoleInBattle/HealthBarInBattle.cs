/*
 * Drives a two-layer health bar with a "damage trail". The front fill jumps toward the new ratio
 * at once, and on a loss the rear layer catches up after a delay. Heals tween both layers
 * together. Health changes arrive as direct calls or as the "ChangeHealthBar" event, which Execute
 * filters by isPlayer so the player's bar and the enemy's bar react only to their own updates. A
 * finish callback that is still pending is run when a new animation interrupts the old one, so
 * callers are not left waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HealthBarInBattle : MonoBase
{
    private Image readyToReduceBar;
    private Image fillBar;
    private Text value;

    private Coroutine barAnimCoroutine;
    /// <summary>
    /// The finish callback of the reduce coroutine in progress. It is kept here so an interrupting
    /// animation can still invoke it.
    /// </summary>
    private Action barAnimFinishAct;
    private Tween valueReduceTween;

    [SerializeField] private bool isPlayer;

    public override void Init()
    {
        base.Init();
        readyToReduceBar = transform.Find("HealthReadyToFill").GetComponent<Image>();
        fillBar = transform.Find("HealthFill").GetComponent<Image>();
        value = transform.Find("Value").GetComponent<Text>();

        RegisterEvent("ChangeHealthBar");
    }

    /// <summary>
    /// Sets both layers at once with no animation. maxHealth is assumed to be non-zero.
    /// </summary>
    public void InitPanel(int maxHealth, int currentHealth)
    {
        value.text = currentHealth + "/" + maxHealth;
        fillBar.fillAmount = readyToReduceBar.fillAmount = (float)currentHealth / maxHealth;
    }
    
    public void InitPanel(int maxHealth)
    {
        int currentHealth = maxHealth;
        value.text = currentHealth + "/" + maxHealth;
        fillBar.fillAmount = readyToReduceBar.fillAmount = (float)currentHealth / maxHealth;
    }

    /// <summary>
    /// Chooses the animation by comparing health values. Equal values return at once and never
    /// invoke the action.
    /// </summary>
    public void ChangeHealth(int previous, int current, int maxhealth,Action action = null)
    {
        if (previous == current)
            return;

        if (previous > current)
        {
            ReduceHealthAnim(current, maxhealth, action);
        }
        else
        {
            AddHealthAnim(current, maxhealth, action);
        }
    }

    /// <summary>
    /// The number text updates at once. Only the bars animate.
    /// </summary>
    public void ReduceHealthAnim(int currentHealth, int maxHealth, Action action = null)
    {
        float targetRadio = (float)currentHealth / maxHealth;
        value.text = currentHealth + "/" + maxHealth;
        if (barAnimCoroutine != null)
        {
            StopCoroutine(barAnimCoroutine);
            barAnimFinishAct?.Invoke();
        }
        barAnimFinishAct = action;
        // The action is stored and also passed in: the stored copy lets an interruption invoke it,
        // and the coroutine clears it before calling it itself, so it runs only once.
        barAnimCoroutine = StartCoroutine(barReduceAnimCo(targetRadio, action));
    }

    /// <summary>
    /// A heal ends a running reduction early, including its callback, then invokes its own action
    /// at once without waiting for the tween.
    /// </summary>
    public void AddHealthAnim(int currentHealth, int maxHealth, Action action = null)
    {
        if (barAnimCoroutine != null)
        {
            StopCoroutine(barAnimCoroutine);
            barAnimFinishAct?.Invoke();
            barAnimFinishAct = null;
        }
        float targetRadio = (float)currentHealth / maxHealth;
        value.text = currentHealth + "/" + maxHealth;
        fillBar.DOKill();
        readyToReduceBar.DOKill();
        fillBar.DOFillAmount(targetRadio, 0.5f);
        readyToReduceBar.DOFillAmount(targetRadio, 0.5f);
        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Timeline: the front bar tweens over 0.5 s, the rear bar waits 1.5 s and then tweens over 0.5
    /// s, and the callback fires after about 2 s in total.
    /// </summary>
    IEnumerator barReduceAnimCo(float targetRadio, Action FinishAct)
    {
        fillBar.DOKill();
        fillBar.DOFillAmount(targetRadio, 0.5f);
        yield return new WaitForSeconds(1.5f);
        readyToReduceBar.DOKill();
        readyToReduceBar.DOFillAmount(targetRadio, 0.5f);
        yield return new WaitForSeconds(0.5f);
        barAnimFinishAct = null;
        if (FinishAct != null)
        {
            FinishAct();
        }
    }


    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "ChangeHealthBar":
                HealthBarChangeArgs hbca = (HealthBarChangeArgs)args;
                if (hbca.isPlayer == isPlayer)
                {
                    // This compares the new ratio with the front bar's current fill, which may
                    // still be mid-tween. Example: 30/100 = 0.3 against a fill of 0.5 takes the
                    // reduce path. An equal ratio also takes the reduce path.
                    if ((float)hbca.currentHealth / hbca.maxHealth > fillBar.fillAmount)
                    {
                        AddHealthAnim(hbca.currentHealth, hbca.maxHealth);
                    }
                    else
                    {
                        ReduceHealthAnim(hbca.currentHealth, hbca.maxHealth);
                    }
                }
                break;
        }
    }
}
