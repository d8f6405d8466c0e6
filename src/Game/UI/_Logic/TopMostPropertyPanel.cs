/*
 * Keeps the top status bar in step with GameData. Init caches the bar, text and stat widgets,
 * seeds the per-stat caches from current values, registers for update and window events, and draws
 * the starting state. Each update event refreshes the matching readout: the shown number tweens
 * from its cached or displayed value to the new one over 1.5 seconds, turns green for a gain or
 * red for a loss, and fades back to its normal colour. Window events slide the panel with
 * SlideInOrOut, and on game start the slide's completion callback may launch the main story flow.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TopMostPropertyPanel : MonoBase
{
    private Image barFillHunger;
    private Image barFillHealth;
    private Text hungerValue;
    private Text healthValue;
    private Text neiliValue;
    private Text tiliValue;
    private Text moneyValue;
    private Text time;
    private Text actionValue;

    /// <summary>
    /// Holds the value each animated readout last settled at. Tweens start from these values, and
    /// the gain or loss colour compares against them.
    /// </summary>
    private int hungerCache;
    private int healthCache;
    private int neiliCache;
    private int tiliCache;

    private StatUI charStat;

    private GameData gd;

    public override void Init()
    {
        barFillHealth = transform.Find("Health/BarBG/BarFill").GetComponent<Image>();
        barFillHunger = transform.Find("Hunger/BarBG/BarFill").GetComponent<Image>();

        healthValue = transform.Find("Health/Value").GetComponent<Text>();
        hungerValue = transform.Find("Hunger/Value").GetComponent<Text>();
        neiliValue = transform.Find("GongLiPack/Neili/Value").GetComponent<Text>();
        tiliValue = transform.Find("GongLiPack/Tili/Value").GetComponent<Text>();
        
        time = transform.Find("Time/Value").GetComponent<Text>();

        actionValue = transform.Find("ActionBar/Text").GetComponent<Text>();
        
        moneyValue = transform.Find("MoneyPack/Value").GetComponent<Text>();

        charStat = transform.Find("CharacterStatUI").GetComponent<StatUI>();

        transform.Find("SystemSettings").GetComponent<Button>().onClick.AddListener(() =>
        {
            SendEvent("OnOpenSystemWindow");
        });

        // Clears the static StatUI.OnUpdateStat before charStat.Init, so handlers attached earlier
        // do not stay subscribed.
        StatUI.OnUpdateStat = null;
        charStat.Init();

        gd = Singleton<GameManager>.Instance.GameData;
        // Seeding the caches with current values means the first animated update moves only by the
        // real change.
        hungerCache = gd.Hunger;
        healthCache = gd.Health;
        neiliCache = gd.Neili;
        tiliCache = gd.Tili;

        
        // Registration follows base.Init. Each event code below is handled in Execute.
        base.Init();
        RegisterEvent("OnClickOpenWindow");
        RegisterEvent("OnCloseWindow");
        RegisterEvent("OnGameStart");
        RegisterEvent("EnterGameScene");
        RegisterEvent("OnUpdateHealth");
        RegisterEvent("OnUpdateHunger");
        RegisterEvent("OnUpdateTili");
        RegisterEvent("OnUpdateNeili");
        RegisterEvent("OnUpdateMoney");
        RegisterEvent("OnGoingToNextDay");
        RegisterEvent("OnUpdateActionValue");

        // Hunger and health are set instantly here. Neili and tili still run their tweens, but
        // because their caches equal the current values they just settle on the same number.
        InitPanel();
    }

    private void InitPanel()
    {
        UpdateHealth();
        UpdateHunger();
        UpdateNeili();
        UpdateTili();
        UpdateActionValue();
        UpdateCurrentDay();

        charStat.UpdateStat(gd.Stats, true);

        moneyValue.text = gd.Money.ToString();
    }
    
    private void UpdateHunger(bool isAnim = false)
    {
        if (!isAnim)
        {
            // The float casts avoid integer division. For example, 30 out of 120 fills 0.25 of the
            // bar instead of 0.
            barFillHunger.fillAmount = (float)gd.Hunger / (float)gd.MaxHunger;
            hungerValue.text = gd.Hunger + "/" + gd.MaxHunger;
            hungerCache = gd.Hunger;
            return;
        }
        barFillHunger.DOFillAmount((float)gd.Hunger / (float)gd.MaxHunger, 1.5f);
        // The tween writes into this local. For example, with a cache of 80 and new hunger of 60,
        // the text counts 80, 79 … 60 in red over 1.5 seconds, and then 60 is stored.
        float shownValue = hungerCache;
        if(gd.Hunger != hungerCache)
        {
            // An equal value would count as a gain, but the colour is only set when the value
            // differs from the cache.
            hungerValue.color = gd.Hunger >= hungerCache ? Color.green : Color.red;
            hungerValue.DOColor(Color.white, 1.5f).SetEase(Ease.OutExpo);
        }
        // The cache updates only on completion, so a second update started mid-tween counts from
        // the old cache value and not from the number on screen.
        DOTween.To(() => shownValue, x => shownValue = x, gd.Hunger, 1.5f)
        .OnUpdate(() => hungerValue.text = (int)shownValue + "/" + gd.MaxHunger )
        .OnComplete(() => hungerCache = gd.Hunger);
    }

    private void UpdateHealth(bool isAnim = false)
    {
        if (!isAnim)
        {
            barFillHealth.fillAmount = (float)gd.Health / (float)gd.MaxHealth;
            healthValue.text = gd.Health + "/" + gd.MaxHealth;
            return;
        }
        barFillHealth.DOFillAmount((float)gd.Health / (float)gd.MaxHealth, 1.5f);
        float shownValue = healthCache;
        if(gd.Health != healthCache)
        {
            healthValue.color = gd.Health >= healthCache ? Color.green : Color.red;
            healthValue.DOColor(Color.white, 1.5f).SetEase(Ease.OutExpo);
        }
        DOTween.To(()=> shownValue, x=> shownValue = x, gd.Health, 1.5f)
        .OnUpdate(() => healthValue.text = (int)shownValue + "/" + gd.MaxHealth )
        .OnComplete(() => healthCache = gd.Health);
    }

    private void UpdateMoney(bool isAnim = false)
    {
        if (!isAnim)
        {
            moneyValue.text = gd.Money.ToString();
            return;
        }
        // Money has no cache. The tween starts from the number currently displayed, parsed from
        // the text, so the text must hold a plain integer; InitPanel writes one.
        float shownValue = int.Parse(moneyValue.text);
        if (gd.Money != shownValue)
        {
            // This uses a strict comparison, but the != guard above already excludes equal values.
            moneyValue.color = gd.Money > shownValue? Color.green : Color.red;
            moneyValue.DOColor(Color.white, 1.5f).SetEase(Ease.OutExpo);
        }
        // No completion step is needed because the tween's last update writes the target amount.
        DOTween.To(() => shownValue, x => shownValue = x, gd.Money, 1.5f)
        .OnUpdate(() => moneyValue.text = ((int)shownValue).ToString());
    }
    

    /// <summary>
    /// Neili and tili always animate, and they fade back to their own StaticData colours instead of
    /// white.
    /// </summary>
    private void UpdateNeili()
    {
        float shownValue = neiliCache;
        if(gd.Neili != neiliCache)
        {
            neiliValue.color = gd.Neili >= neiliCache ? Color.green : Color.red;
            neiliValue.DOColor(StaticData.neiliColor, 1.5f).SetEase(Ease.OutExpo);
        }
        DOTween.To(() => shownValue, x => shownValue = x, gd.Neili, 1.5f)
        .OnUpdate(() => neiliValue.text = (int)shownValue + "/" + gd.MaxNeili )
        .OnComplete(() => neiliCache = gd.Neili);
    }

    private void UpdateTili()
    {
        float shownValue = tiliCache;
        if(gd.Tili != tiliCache)
        {
            tiliValue.color = gd.Tili >= tiliCache ? Color.green : Color.red;
            tiliValue.DOColor(StaticData.tiliColor, 1.5f).SetEase(Ease.OutExpo);
        }
        DOTween.To(() => shownValue, x => shownValue = x, gd.Tili, 1.5f)
        .OnUpdate(() => tiliValue.text = (int)shownValue + "/" + gd.MaxTili )
        .OnComplete(() => tiliCache = gd.Tili);
    }
    
    private void UpdateActionValue()
    {
        // Compares against the number on screen, so the ActionBar text must start as an integer.
        // The new value is written at once; only the colour fades.
        int shownAction = int.Parse(actionValue.text);
        if (shownAction != gd.CurrentAction)
        {
            actionValue.color = gd.CurrentAction >= shownAction ? Color.green : Color.red;
            actionValue.DOColor(Color.white, 1.5f).SetEase(Ease.OutExpo);
        }
        actionValue.text = gd.CurrentAction.ToString();
    }
    
    private void UpdateCurrentDay()
    {
        time.text = gd.CurrentDay.ToString();
    }

    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "OnClickOpenWindow":
            // A plot activated by opening this window takes priority and stops the normal opening.
            if (StoryFlowSystem.Instance.TryActivatePlots(-5,(WindowType)args))
                return;
            
            // The 物品 window opens immediately without moving the panel. All other windows open
            // from the slide's completion callback, after 0.4 seconds.
            if((WindowType)args == WindowType.物品)
            {
                SendEvent("OpenWindow", args);
                return;
            }
            Singleton<AnimationBase>.Instance.SlideInOrOut(AnimationBase.SlideType.SlideRight, true, transform, 0.4f, () => SendEvent("OpenWindow", args));
            break;
            case "OnCloseWindow":
            // Mirrors the open case: the panel slides back for every window except 物品, and the
            // game mode returns to Normal in every case.
            if((WindowType)args != WindowType.物品)
                Singleton<AnimationBase>.Instance.SlideInOrOut(AnimationBase.SlideType.SlideRight, false, transform, 0.4f);
            Singleton<GameManager>.Instance.ChangeGameMode(GameMode.Normal);
            break;
            case "EnterGameScene":
            // A 0.005-second slide places the panel almost instantly.
            Singleton<AnimationBase>.Instance.SlideInOrOut(AnimationBase.SlideType.SlideRight, true, transform, 0.005f);
            break;
            case "OnGameStart":
            Singleton<AnimationBase>.Instance.SlideInOrOut(AnimationBase.SlideType.SlideRight, false, transform, 1f,
            () => 
            {
                // The main flow starts only on a first game or while the main plot is at segment
                // 0. It is skipped while PlotTalk or the black screen is showing, and in testing
                // mode. isFirstTimeGame is cleared before the testing check.
                if (!Singleton<GameManager>.Instance.isFirstTimeGame && Singleton<GameManager>.Instance.GameData.MainPlotProgress.currentSeg != 0)
                    return;
                if (transform.parent.Find("PlotTalk").gameObject.activeSelf || BlackScreenCtrl.Instance.gameObject.activeSelf)
                    return;
                Singleton<GameManager>.Instance.isFirstTimeGame = false;
                if (Singleton<GameManager>.Instance.tesingDB.isTesting)
                {
                    return;
                }
                StoryFlowSystem.Instance.TryActivateMainFlow(-5,WindowType.NULL);
            }
            );
            break;
            // Hunger, health and money ask for the animated path explicitly. Tili and neili always
            // animate, and the action value changes at once with only a colour fade.
            case "OnUpdateHunger":
            UpdateHunger(true);
            break;
            case "OnUpdateHealth":
            UpdateHealth(true);
            break;
            case "OnUpdateMoney":
            UpdateMoney(true);
            break;
            case "OnUpdateTili":
            UpdateTili();
            break;
            case "OnUpdateNeili":
            UpdateNeili();
            break;
            case "OnUpdateActionValue":
            UpdateActionValue();
            break;
            case "OnGoingToNextDay":
            UpdateCurrentDay();
            break;
        }
    }
}
