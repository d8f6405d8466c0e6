/*
 * Runs a card-duel battle scene. Init wires up the UI parts, picks a background and registers
 * events, and Execute dispatches incoming events such as StartBattle and NextBattlePace. A battle
 * cycles through five paces kept in PaceAct, and NextPace advances the pace and runs its handler.
 * The BaseCard and Miji paces only hand control to the UI and resume when a NextBattlePace event
 * arrives. In the fight pace up to three duels play, 1.2 seconds apart: SingleDuel computes each
 * duel's damage and OnDuel applies it when the character view calls back. EndBattle clears the
 * shared isActive flag and activatedEnemy, which stops the duel coroutine from continuing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using DG.Tweening;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// 战斗场景控制组件
/// </summary>
public class BattleSceneControl : MonoBase
{
    /// <summary>
    /// Supplies the Enemy data for a battle id in StartBattle.
    /// </summary>
    [SerializeField]
    private EnemyPool enemyPool;

    [SerializeField]
    private HealthBarInBattle playerHealthBar;

    [SerializeField]
    private HealthBarInBattle enemyHealthBar;

    [SerializeField]
    private StatUI playerStat;

    [SerializeField]
    private StatUI enemyStat;

    /// <summary>
    /// Parent for the spawned enemy prefab; Init replaces the inspector value with the child named
    /// Enemy.
    /// </summary>
    [SerializeField]
    private Transform enemyParentPoint;

    /// <summary>
    /// Player character view; Init registers OnDuel and ShowBladeVFx as its callbacks.
    /// </summary>
    [SerializeField]
    private CharacterControl charView;

    private EnemyControl enemyControl;

    /// <summary>
    /// Resting positions: index 0 is the player side and index 1 the enemy side. The turn-over pace
    /// tweens both characters and both health bars back here.
    /// </summary>
    [SerializeField]
    private Transform[] EntityStartTrans;

    /// <summary>
    /// Duel positions with the same index layout, used by the fight pace.
    /// </summary>
    [SerializeField]
    private Transform[] EntityBattleTrans;

    private SpriteRenderer sceneBg;

    private Enemy activatedEnemy;

    private GameData gameData;

    private BattleSceneUI battleSceneUi;

    private SharedInfoInBattle sharedInfo;

    /// <summary>
    /// Scene scale at rest, set in Init. The fight pace zooms to 1.2 times this, and the turn-over
    /// pace and EndBattle restore it.
    /// </summary>
    private Vector2 originalSize;

    /// <summary>
    /// Handler for each pace. NextPace looks up the new pace here, so every value it can produce
    /// needs an entry.
    /// </summary>
    private Dictionary<BattlePace, Action> PaceAct = new Dictionary<BattlePace, Action>();

    /// <summary>
    /// Slot of the current duel, 0 to 2, used as the index into both card arrays.
    /// </summary>
    private int duelIndex;

    /// <summary>
    /// True from StartBattle until EndBattle. The checks on it stop the turn and duel chains once
    /// the battle has ended, and they let EndBattle run only once.
    /// </summary>
    private bool isActive;

    /// <summary>
    /// Part of the enemy's attack absorbed by the player's card in the current duel. It is passed
    /// to the player's card effects and reset at the start of each duel.
    /// </summary>
    private int blockedDmg;

    public override void Init()
    {
        base.Init();
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        gameData = Singleton<GameManager>.Instance.GameData;
        sceneBg = transform.Find("BattleBG").GetComponent<SpriteRenderer>();
        // Enemy indexes 13 to 15 use a fixed background. Otherwise the current map picks it, and
        // maps not listed keep the sprite already on the object.
        switch (Singleton<GameManager>.Instance.EnemyIndex)
        {
            case 13:
            case 14:
            case 15:
                sceneBg.sprite = Singleton<GameManager>.Instance.GetSpriteFromResource(ResourceType.BattleBG, "兴庆府战斗背景");
                break;
            default:
                {
                    switch (gameData.CurrentMap)
                    {
                        case Map.安永镇:
                            sceneBg.sprite = Singleton<GameManager>.Instance.GetSpriteFromResource(ResourceType.BattleBG, "安永镇背景");
                            break;
                        case Map.汉水:
                            sceneBg.sprite = Singleton<GameManager>.Instance.GetSpriteFromResource(ResourceType.BattleBG, "汉水战斗背景");
                            break;
                    }
                    break;
                }
        }
        // The shared info must exist before the UI is initialised with it and before the player's
        // blood point is stored in it.
        sharedInfo = new SharedInfoInBattle();
        PaceAct.Add(BattlePace.StartTurn, StartTurnPace);
        PaceAct.Add(BattlePace.BaseCard, StartBaseCardPace);
        PaceAct.Add(BattlePace.Miji, StartMijiCardPace);
        PaceAct.Add(BattlePace.FightAnim, StartFightAnimPace);
        // TurnOver has to wait for its tweens, so it runs as a coroutine that advances the pace
        // when it finishes.
        PaceAct.Add(BattlePace.TurnOver, delegate
        {
            StartCoroutine(StartTurnOverPace());
        });
        battleSceneUi = FindObjectOfType<BattleSceneUI>();
        battleSceneUi.Init(sharedInfo);
        FindObjectOfType<DmgTextPool>().Init();
        FindObjectOfType<VFXManager>().Init();
        FindObjectOfType<OnScreenHintSprite>().Init();
        playerHealthBar.Init();
        enemyHealthBar.Init();
        playerStat.Init();
        enemyStat.Init();
        charView.Init(OnDuel, ShowBladeVFx);
        sharedInfo.playerBloodPointTrans = charView.BloodPoint;
        sharedInfo.playerHealth = playerHealthBar;
        enemyParentPoint = transform.Find("Enemy");
        // The width factor is 0.5625 times the screen aspect ratio. A 1920 by 1080 screen gives
        // 0.5625 × 1920 / 1080 = 1, and a 1080 by 1920 screen gives about 0.32; the height stays
        // 1.
        originalSize.x = 0.5625f * Screen.width / Screen.height;
        transform.localScale = new Vector3(originalSize.x, 1f, 1f);
        // Reads the scale back so that originalSize holds both components: x from the aspect ratio
        // and y of 1.
        originalSize = transform.localScale;
        // Each registered event name is handled by a case in Execute.
        RegisterEvent("StartBattle");
        RegisterEvent("NextBattlePace");
        RegisterEvent("EndBattle");
        RegisterEvent("PlayerGettingStat");
        RegisterEvent("EnemyGettingStat");
        RegisterEvent("EnemyRemoveStat");
        RegisterEvent("ShowOnScreenHintWithoutPos");
    }

    /// <summary>
    /// Spawns the enemy for id, builds its view, resets both health bars and positions, then starts
    /// the pace cycle.
    /// </summary>
    public void StartBattle(int id)
    {
        Singleton<Sound>.Instance.PlayBgMusic("战斗");
        activatedEnemy = enemyPool.EnemySpawn(id);
        sharedInfo.enemy = activatedEnemy;
        // The prefab must carry an EnemyControl component; the instance is parented under
        // enemyParentPoint.
        enemyControl = Instantiate(activatedEnemy.enemyInfo.monsterPrefab, enemyParentPoint).GetComponent<EnemyControl>();
        playerHealthBar.InitPanel(gameData.MaxHealth, gameData.Health);
        playerHealthBar.transform.localPosition = new Vector2(0f, playerHealthBar.transform.localPosition.y);
        enemyHealthBar.transform.localPosition = new Vector2(0f, enemyHealthBar.transform.localPosition.y);
        enemyHealthBar.InitPanel(activatedEnemy.currentHealth);
        UpdateAllStat();
        enemyControl.Init();
        enemyControl.GetComponent<SpriteRenderer>().color = Color.white;
        // Stored on the enemy so that damage and hint positions can reach its blood point through
        // activatedEnemy.
        activatedEnemy.enemyControl = enemyControl;
        charView.transform.localPosition = new Vector2(0f, charView.transform.localPosition.y);
        Singleton<Sound>.Instance.PlayEffect("开场动作");
        battleSceneUi.StartBattle(activatedEnemy);
        // NextPace adds one before it dispatches, so the StartTurn handler does not run here; the
        // first handler to run is the one for the next pace value.
        sharedInfo.currentPace = BattlePace.StartTurn;
        // Set before NextPace so that the handlers' isActive checks pass.
        isActive = true;
        NextPace();
    }

    private void UpdateAllStat()
    {
        playerStat.UpdateStat(gameData.Stats, true);
        enemyStat.UpdateStat(activatedEnemy.stats, false);
        battleSceneUi.UpdateStat();
    }

    private void NextPace()
    {
        // Adds one to the pace's numeric value and wraps with modulo 5, so a value of 4 goes back
        // to 0. The result must be a key in PaceAct, or the lookup throws.
        sharedInfo.currentPace = (BattlePace)(((int)(sharedInfo.currentPace + 1)) % 5);
        Debug.Log("CurrentPace: " + sharedInfo.currentPace);
        PaceAct[sharedInfo.currentPace]();
    }

    /// <summary>
    /// Stops the health bar animations, hides the scene, returns to normal mode and loads the scene
    /// mapped to the current map, falling back to Main.
    /// </summary>
    private void Close()
    {
        enemyHealthBar.StopAllCoroutines();
        playerHealthBar.StopAllCoroutines();
        gameObject.SetActive(value: false);
        Singleton<GameManager>.Instance.ChangeGameMode(GameMode.Normal);
        SceneControl.SceneName sceneName = SceneControl.SceneName.Main;
        // If several scenes map to the current map, the last one enumerated wins.
        foreach (KeyValuePair<SceneControl.SceneName, Map> item in StaticData.MapOfScene)
        {
            if (item.Value == gameData.CurrentMap)
            {
                sceneName = item.Key;
            }
        }
        Singleton<GameManager>.Instance.LoadScene(sceneName);
    }

    private void StartBaseCardPace()
    {
        battleSceneUi.StartBaseCardPace();
    }

    private void StartTurnPace()
    {
        // Health before the turn-over effects, so the bar can animate from this value to the value
        // after them.
        int health = gameData.Health;
        gameData.Stats.OnTurnOver(delegate
        {
            StatUI.OnUpdateStat(gameData.Stats, true);
        });
        // Without an enemy nothing further runs and the pace does not advance.
        if (activatedEnemy != null)
        {
            Enemy enemy = activatedEnemy;
            enemy.stats.OnTurnOver(delegate
            {
                StatUI.OnUpdateStat(enemy.stats, false);
            });
            // If the battle has ended during stat processing, stop before the enemy acts and
            // before the next pace.
            if (!isActive) return;
            activatedEnemy.TurnOverAction();
            playerHealthBar.ChangeHealth(health, gameData.Health, gameData.MaxHealth);
            // Checked again because the enemy's turn action can also end the battle.
            if (isActive) NextPace();
        }
    }

    /// <summary>
    /// Tweens the scene scale and height, both characters and both health bars back to rest over
    /// 0.5 seconds and waits for them. It then re-enables attacking, updates the skill cooldowns
    /// and restores StaticData.StrRecover strength points before advancing.
    /// </summary>
    private IEnumerator StartTurnOverPace()
    {
        transform.DOScale(originalSize, 0.5f);
        transform.DOMoveY(0f, 0.5f);
        charView.transform.DOMoveX(EntityStartTrans[0].position.x, 0.5f);
        enemyControl.transform.DOMoveX(EntityStartTrans[1].position.x, 0.5f);
        playerHealthBar.transform.parent.DOMoveX(EntityStartTrans[0].position.x, 0.5f);
        enemyHealthBar.transform.parent.DOMoveX(EntityStartTrans[1].position.x, 0.5f);
        yield return new WaitForSeconds(0.5f);
        battleSceneUi.PlayerCardHolder.SetAttackButotn(true);
        battleSceneUi.UpdateFellowSkillsCD();
        battleSceneUi.ChangeStrPoint(StaticData.StrRecover);
        NextPace();
    }

    /// <summary>
    /// Zooms the scene to 1.2 times its rest scale and lifts it by a tenth of the camera's
    /// orthographic size; a size of 5 lifts it 0.5 units. It moves both sides to their duel
    /// positions and starts the duel chain from slot 0.
    /// </summary>
    private void StartFightAnimPace()
    {
        Singleton<Sound>.Instance.PlayEffect("出战");
        battleSceneUi.StartFightAnimPace();
        transform.DOScale(originalSize * 1.2f, 0.5f);
        transform.DOMoveY(Camera.main.orthographicSize * 0.1f + transform.position.y, 0.5f);
        playerHealthBar.transform.parent.DOMoveX(EntityBattleTrans[0].position.x, 0.5f);
        enemyHealthBar.transform.parent.DOMoveX(EntityBattleTrans[1].position.x, 0.5f);
        charView.transform.DOMoveX(EntityBattleTrans[0].position.x, 0.5f);
        enemyControl.transform.DOMoveX(EntityBattleTrans[1].position.x, 0.5f);
        duelIndex = 0;
        CardsInHolders cards = battleSceneUi.GetCardsInHolder();
        StartCoroutine(FightAnimCo(cards));
    }

    private void StartMijiCardPace()
    {
        Singleton<Sound>.Instance.PlayEffect("赋能");
        battleSceneUi.StartMijiCardPace();
    }

    /// <summary>
    /// Plays one duel per call, waits 1.2 seconds, then starts itself again for the next slot.
    /// After slot 2 it resets both characters and advances the pace. A true result from SingleDuel
    /// stops the chain without advancing.
    /// </summary>
    private IEnumerator FightAnimCo(CardsInHolders cards)
    {
        if (isActive)
        {
            if (!SingleDuel(cards))
            {
                // Recorded before the wait so that OnDuel clears the card holder for this slot.
                sharedInfo.duelTime = duelIndex;
                yield return new WaitForSeconds(1.2f);
                // OnDuel may have ended the battle during the wait.
                if (!isActive) yield break;
                duelIndex++;
                if (duelIndex < 3)
                {
                    StartCoroutine(FightAnimCo(cards));
                }
                else
                {
                    enemyControl.Reset();
                    charView.Reset();
                    NextPace();
                }
            }
        }
    }

    /// <summary>
    /// Takes the two cards for the slot, starts the animations and sound, and stores both damage
    /// results in sharedInfo for OnDuel. Returns true only when a card is missing.
    /// </summary>
    private bool SingleDuel(CardsInHolders cards)
    {

        blockedDmg = 0;
        var player = cards.playerCards[duelIndex];
        sharedInfo.playerCard = player;
        var enemy = cards.enemyCards[duelIndex];
        sharedInfo.enemyCard = enemy;
        if (!player || !enemy)
        {
            Debug.LogError("something wrong0");
            return true;
        }

        if (player.CardType == CardType.Attack && enemy.CardType == CardType.Attack)
        {
            enemyControl.AttackAnim();
            charView.AttackAnim();
            Singleton<Sound>.Instance.PlayEffect("攻击破防");
            // For a card that both attacks and defends, the enemy's damage takes the player's
            // Value as its last argument. blockedDmg is the smaller of that Value and the enemy's
            // damage without it: Value 5 against 8 gives 5, and against 3 gives 3.
            if (player.isBothAtkaandDed)
            {

                sharedInfo.enemyDmg = FunctionScript.DealtDmg(enemy.Value, activatedEnemy.stats, gameData.Stats, player.Value);
                 blockedDmg = Mathf.Min(player.Value, FunctionScript.DealtDmg(enemy.Value, activatedEnemy.stats, gameData.Stats, 0).dmg);

            }

            else sharedInfo.enemyDmg = FunctionScript.DealtDmg(enemy.Value, activatedEnemy.stats, gameData.Stats, 0);
            sharedInfo.playerDmg = FunctionScript.DealtDmg(player.Value, gameData.Stats, activatedEnemy.stats, 0);
        }
        else if (player.CardType == CardType.Defense && enemy.CardType == CardType.Attack)
        {
            enemyControl.AttackAnim();
            charView.DefenseAnim();
            Singleton<Sound>.Instance.PlayEffect("防御");
            sharedInfo.playerDmg = ((player.isBothAtkaandDed) ?
                FunctionScript.DealtDmg(player.Value, gameData.Stats, activatedEnemy.stats, 0) :
                new DmgStruct { dmg = 0 });
            sharedInfo.enemyDmg = FunctionScript.DealtDmg(enemy.Value, activatedEnemy.stats, gameData.Stats, player.Value);
            blockedDmg = Mathf.Min(player.Value, FunctionScript.DealtDmg(enemy.Value, activatedEnemy.stats, gameData.Stats, 0).dmg);
        }

        else if (player.CardType == CardType.Attack && enemy.CardType == CardType.Defense)
        {
            enemyControl.DefenseAnim();
            charView.AttackAnim();
            sharedInfo.enemyDmg = new DmgStruct { dmg = 0 };
            sharedInfo.playerDmg = FunctionScript.DealtDmg(player.Value, gameData.Stats, activatedEnemy.stats, enemy.Value);
            Singleton<Sound>.Instance.PlayEffect((sharedInfo.playerDmg.dmg > 0) ? "攻击破防" : "攻击未破防");
        }
        else if (player.CardType == CardType.Defense && enemy.CardType == CardType.Defense)
        {
            sharedInfo.playerDmg = ((player.isBothAtkaandDed) ?
                FunctionScript.DealtDmg(player.Value, gameData.Stats, activatedEnemy.stats, enemy.Value) :
                new DmgStruct { dmg = 0 });
            sharedInfo.enemyDmg = new DmgStruct { dmg = 0 };
            enemyControl.DefenseAnim();
            charView.DefenseAnim();
            Singleton<Sound>.Instance.PlayEffect("防御");
        }

        return false;
    }

    /// <summary>
    /// The isActive guard lets this run only once per battle. It restores the scene and UI scale
    /// and clears the card holders.
    /// </summary>
    private void EndBattle(bool isWinning)
    {
        if (!isActive) return;
        transform.DOScale(originalSize, 0.5f);
        isActive = false;
        battleSceneUi.transform.DOScale(1f, 0.5f);
        battleSceneUi.ClearAllHolders();
        // Losing a battle flagged losingBattle sets health to 5 and closes the scene at once, with
        // no summary.
        if (activatedEnemy.enemyInfo.losingBattle && !isWinning)
        {
            gameData.Health = 5;
            Close();
        }
        else
        {
            ItemBase itemBase = null;
            if (isWinning)
            {
                Singleton<Sound>.Instance.PlayEffect("战斗结束");
                // On a win, loot drops with chance StaticData.monsterDropRate. The item is shown
                // only if the enemy names a bag and GetItem returns true.
                if (activatedEnemy.enemyInfo && UnityEngine.Random.Range(0f, 1f) < StaticData.monsterDropRate)
                {
                    if (!activatedEnemy.enemyInfo.possibleLootedBag.IsNullOrEmpty() && gameData.GetItem(activatedEnemy.enemyInfo.possibleLootedBag))
                    {
                        itemBase = DataBaseAccess.AllItems[activatedEnemy.enemyInfo.possibleLootedBag];
                    }
                }
            }
            else
            {
                Singleton<Sound>.Instance.PlayEffect("战斗失败");
            }

            battleSceneUi.battleSummary.Show(isWinning, activatedEnemy.enemyInfo.lootedMoney, itemBase);
        }
        // With the enemy cleared, Update's key check and StartTurnPace no longer act.
        activatedEnemy = null;
        Singleton<Sound>.Instance.StopBgMusic();
    }

    /// <summary>
    /// Dispatches the events registered in Init. Arguments are cast to the type each event expects,
    /// so a wrong type throws, and the enemy stat events need an active enemy.
    /// </summary>
    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "NextBattlePace":
                NextPace();
                break;
            case "StartBattle":
                StartBattle((int)args);
                break;
            case "EndBattle":
                EndBattle((bool)args);
                break;
            case "EnemyGettingStat":
                {
                    StatArgs statArgs = (StatArgs)args;
                    activatedEnemy.EnemyGetState(statArgs.type, statArgs.stack);
                    enemyStat.UpdateSingleStat(activatedEnemy.stats, false, statArgs.type);
                    break;
                }
            case "EnemyRemoveStat":
                {
                    StatType statType = (StatType)args;
                    activatedEnemy.stats.RemoveStat(statType);
                    enemyStat.UpdateSingleStat(activatedEnemy.stats, false, statType);
                    break;
                }
            case "PlayerGettingStat":
                {
                    StatArgs statArgs = (StatArgs)args;
                    gameData.GetStat(statArgs.type, statArgs.stack);
                    playerStat.UpdateSingleStat(gameData.Stats, true, statArgs.type);
                    break;
                }
            case "ShowOnScreenHintWithoutPos":
                {
                    OnScreenBuffHintArgs onScreenBuffHintArgs = (OnScreenBuffHintArgs)args;
                    // Fills in the position from the player's or the enemy's blood point and
                    // forwards the hint as ShowOnScreenHint.
                    onScreenBuffHintArgs.pos = (onScreenBuffHintArgs.isPlayer ? charView.BloodPoint.position : activatedEnemy.enemyControl.BloodPoint.position);
                    SendEvent("ShowOnScreenHint", onScreenBuffHintArgs);
                    break;
                }
        }
    }

    private void ShowBladeVFx()
    {
        SendEvent("ShowVfx", new vfxArgs(charView.BladeVFXPoint.position, VFXName.Blade));
    }

    /// <summary>
    /// Called by charView, as registered in Init, to apply the duel stored by SingleDuel. Card
    /// effects run first so they see this duel's blockedDmg and damage; the player's hit then lands
    /// before the enemy's.
    /// </summary>
    private void OnDuel()
    {
        CameraControl.Shake();
        CardEffect();
        if (sharedInfo.playerDmg.dmg > 0)
        {
            PlayerDealDmg();
        }

        if (sharedInfo.enemyDmg.dmg > 0)
        {
            EnemyDealDmg();
        }

        sharedInfo.playerCard.ClearEffect();
        sharedInfo.enemyCard.ClearEffect();
        battleSceneUi.ClearCardHold(sharedInfo.duelTime);
        // Player death is checked first, so if both sides fall in one duel the battle counts as
        // lost.
        if (gameData.Health <= 0)
        {
            EndBattle(isWinning: false);
        }
        else if (activatedEnemy.IsDead)
        {
            battleSceneUi.ClearAllHolders();
            EndBattle(isWinning: true);
        }
    }

    /// <summary>
    /// A dodge or a shield cancels the hit; otherwise the enemy takes the damage.
    /// </summary>
    private void PlayerDealDmg()
    {
         if (ShowSpecialEffect(sharedInfo.playerDmg, activatedEnemy.enemyControl.BloodPoint, isTargetPlayer: false))
        {
            return;
        }
        activatedEnemy.TakeDamage(sharedInfo.playerDmg.dmg);
    }

    private void EnemyDealDmg()
    {
         if (ShowSpecialEffect(sharedInfo.enemyDmg, charView.BloodPoint))
        {
            return;
        }
        // The enemy's attack bonus runs before the player's health drops. Health may go below
        // zero, and OnDuel treats that as a defeat.
        activatedEnemy.OnAttackBonous(sharedInfo.enemyDmg.dmg);
        gameData.Health -= sharedInfo.enemyDmg.dmg;
        SendEvent("ShowDmgText", new DmgTextArgs(Color.red, sharedInfo.enemyDmg.dmg.ToString(), charView.BloodPoint.position, FacingDir.Left));
        playerHealthBar.ReduceHealthAnim(gameData.Health, gameData.MaxHealth);
    }
    /// <summary>
    /// Returns true when the hit is cancelled. A dodge shows its text; a shield shows its text and
    /// is removed from the target's stats, and dodge is checked first. A critical hit only shows
    /// text and returns false, so its damage still applies.
    /// </summary>
    private bool ShowSpecialEffect(DmgStruct dmgStruct, Transform bloodPos, bool isTargetPlayer = true)
    {

        if (dmgStruct.isDodge)
        {
            SendEvent("ShowDmgText", new DmgTextArgs(Color.white, "闪避", bloodPos.position, FacingDir.Null));
            return true;
        }
        if (dmgStruct.isShielded)
        {
            if (isTargetPlayer)
            {
                gameData.LostStat(StatType.Shield);
            }
            else
            {
                activatedEnemy.stats.LostStat(StatType.Shield);
                enemyStat.UpdateStat(activatedEnemy.stats, false);
            }

            SendEvent("ShowDmgText", new DmgTextArgs(Color.cyan, "气盾", bloodPos.position, FacingDir.Null));
            return true;
        }

        if (dmgStruct.isCrit)
        {
            SendEvent("ShowDmgText", new DmgTextArgs(Color.yellow, "会心", bloodPos.position, FacingDir.Null));
        }
        return false;
    }

    /// <summary>
    /// Both cards' effects act on the active enemy, the player's blood point and the player's
    /// health bar. Only the player's card gets this duel's blocked damage and damage result.
    /// </summary>
    private void CardEffect()
    {
        sharedInfo.playerCard.MijiEffects.ForEach(delegate (MijiEffect m)
        {
            m.Excute(activatedEnemy, charView.BloodPoint.position, playerHealthBar, new MijiEffectArgs { blockDmg = blockedDmg, dmgStruct = sharedInfo.playerDmg});
        });
        sharedInfo.enemyCard.MijiEffects.ForEach(delegate (MijiEffect m)
        {
            m.Excute(activatedEnemy, charView.BloodPoint.position, playerHealthBar);
        });


    }

    /// <summary>
    /// Pressing K deals 100 damage to the active enemy and ends the battle as won once its health
    /// reaches zero or below.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.K) && activatedEnemy != null)
        {
            activatedEnemy.TakeDamage(100);
            if (activatedEnemy.currentHealth <= 0)
            {
                EndBattle(isWinning: true);
            }
        }
    }
}
