/*
 * Top-level battle screen. Init wires each child panel to the shared battle info and listens for
 * resource events, and StartBattle resets per-battle state. The pace methods deal Miji cards, then
 * random base cards for player and enemy, then clear the hand for the fight animation. Tili, Neili
 * and strategy point changes go through game data and flash the matching label red or green before
 * fading back. Close returns to the scene mapped to the current map, and the static operMode is
 * read and set by other panels to gate card input.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;
public class BattleSceneUI : MonoBase
{
	private Enemy activatedEnemy;
	public static OperMode operMode;
	[SerializeField] private EnemyCardHolderInBattle enemyCardHolder;
	[SerializeField] private PlayerCardHolderInBattle playerCardHolder;
	[SerializeField] private CardChooseInBattle cardChoose;
	[SerializeField] private CardPool cardPool;
	[SerializeField] private EnemyInformation_UI information_UI;
	[SerializeField] private OnMouseUI_Battle onMouseUI_Battle;
	[SerializeField] private TutorialInBattle tutorialInBattle;
	public BattleSummary battleSummary;

	public PlayerCardHolderInBattle PlayerCardHolder { get => playerCardHolder; set => playerCardHolder = value; }
	private InventoryPackInBattle inventoryPackInBattle;
	private FellowSkills_Battle fellowskillInBattle;
	private GameData gameData;
	private Text NeiliValue, TiliValue, strPointValue;
	/// <summary>
	/// Last shown Tili and Neili, compared after each change to pick the flash colour; UpdateStat
	/// refreshes them.
	/// </summary>
	private int tiliCache, neiliCache;
	private Transform battleDesTransform;
	private Button questionMark;
	private SharedInfoInBattle sharedInfoInBattle;
	public void Init(SharedInfoInBattle sharedInfo)
	{
		base.Init();
		sharedInfoInBattle = sharedInfo;
		inventoryPackInBattle = GetComponentInChildren<InventoryPackInBattle>();
		inventoryPackInBattle.Init(sharedInfoInBattle);
		cardChoose.Init(sharedInfoInBattle);
		enemyCardHolder.Init(sharedInfoInBattle);
		playerCardHolder.Init(sharedInfoInBattle);
		onMouseUI_Battle.Init(sharedInfoInBattle);
		// BattleSummary calls Close when a won battle's summary is closed.
		battleSummary.Init(Close);

		RegisterEvent("StartBattle");
		RegisterEvent("UseNeliInBattle");
		RegisterEvent("UseTiliInBattle");
		RegisterEvent("ChangeStrPointInBattle");
		RegisterEvent("EndBattle");
		RegisterEvent("ResetFollowSkill");

		gameData = GameManager.Instance.GameData;

		TiliValue = transform.Find("CharInfoPack/Tili/Value").GetComponent<Text>();
		NeiliValue = transform.Find("CharInfoPack/Neili/Value").GetComponent<Text>();
		strPointValue = transform.Find("CharInfoPack/StrPoint/Value").GetComponent<Text>();

		questionMark = transform.Find("CharInfoPack/QuestionMark").GetComponent<Button>();
		questionMark.onClick.AddListener(() => OnClickQuestionMark());
		battleDesTransform = transform.Find("CharInfoPack/Des");

		transform.Find("BlackPanel").GetComponent<BlackScreenCtrl>().Init();

		fellowskillInBattle = GetComponentInChildren<FellowSkills_Battle>();
		fellowskillInBattle.Init(sharedInfoInBattle);

		tutorialInBattle.ShowTutorial(gameData.FirstTimeBattle);
	}

	private void OnClickQuestionMark()
	{
		battleDesTransform.gameObject.SetActive(!battleDesTransform.gameObject.activeSelf);
		Sound.Instance.PlayEffect("点击物品");
	}

	/// <summary>
	/// Switches game mode to Battle and hides any leftover summary before the per-battle reset.
	/// </summary>
	public void StartBattle(Enemy activatedEnemy)
	{
		this.activatedEnemy = activatedEnemy;
		GameManager.Instance.ChangeGameMode(GameMode.Battle);
		battleSummary.gameObject.SetActive(false);
		playerCardHolder.SetAttackButotn(true);
		information_UI.ShowInfo(activatedEnemy.enemyInfo);
		operMode = OperMode.Normal;
		// Zeroing then adding 2 starts every battle at 2 strategy points, or at the max if that is
		// lower, with a green flash.
		sharedInfoInBattle.strPoint = 0;
		ChangeStrPoint(2);
		battleDesTransform.gameObject.SetActive(false);
		inventoryPackInBattle.Reset();
	}

	/// <summary>
	/// Resyncs the caches with game data so the next change compares against current values.
	/// </summary>
	public void UpdateStat()
	{
		tiliCache = gameData.Tili;
		neiliCache = gameData.Neili;
		TiliValue.text = string.Format("{0}/{1}", gameData.Tili.ToString(),gameData.MaxTili.ToString());
		NeiliValue.text = string.Format("{0}/{1}", gameData.Neili.ToString(),gameData.MaxNeili.ToString());
	}

	public void Close()
	{
		gameObject.SetActive(false);
		GameManager.Instance.ChangeGameMode(GameMode.Normal);
		// Falls back to Main when no scene maps to the current map; if several do, the last one in
		// iteration order wins.
		SceneControl.SceneName sceneToLoad = SceneControl.SceneName.Main;
		foreach (var kvp in StaticData.MapOfScene)
		{
			if (kvp.Value == gameData.CurrentMap)
			{
				sceneToLoad = kvp.Key;
			}
		}
		GameManager.Instance.LoadScene(sceneToLoad, -5);
	}

	public void StartMijiCardPace()
	{
		List<SingleMijiCard> mijiCards = new List<SingleMijiCard>();
		List<string> showedMiji = new List<string>();
		Debug.Log(gameData.EquippedMiji.Count);
		gameData.EquippedMiji.ForEach((x) => showedMiji.Add(x));
		// Randomly drops equipped Miji until at most mijiMax remain; the rest keep their equipped
		// order.
		while (showedMiji.Count > StaticData.mijiMax) {
			showedMiji.RemoveAt(UnityEngine.Random.Range(0, showedMiji.Count));
		}
		showedMiji.ForEach((x) => mijiCards.Add(cardPool.GetMijiCard(x)));
		cardChoose.InitPanel_MijiCard(mijiCards);
		playerCardHolder.InitPanel_MijiPace();
	}

	public void StartBaseCardPace()
	{
		SetFellowSkillActive(true);
		inventoryPackInBattle.ShowOrHideButton(true);
		List<SingleBaseCard> baseCards = new List<SingleBaseCard>();
		// Five picks for the player and three for the enemy, each drawn at random with
		// replacement, so duplicates are possible.
		for (int i = 0; i < 5; i++)
		{
			baseCards.Add(cardPool.GetBaseCard(gameData.BaseCards[UnityEngine.Random.Range(0, gameData.BaseCards.Count)]));
		}
		SingleBaseCard[] enemyCards = new SingleBaseCard[3];
		for (int i = 0; i < 3; i++)
		{
			enemyCards[i] = cardPool.GetBaseCard(activatedEnemy.enemyInfo.baseCards[UnityEngine.Random.Range(0, activatedEnemy.enemyInfo.baseCards.Count)]);
		}
		cardChoose.InitPanel_BaseCard(baseCards);
		enemyCardHolder.InitPanel_BasePace(enemyCards);
		playerCardHolder.InitPanel_BasePace();
	}
	/// <summary>
	/// Locks fellow skills, the inventory button and the attack button, and closes the cards still
	/// in the hand.
	/// </summary>
	public void StartFightAnimPace()
	{
		SetFellowSkillActive(false);
		inventoryPackInBattle.ShowOrHideButton(false);
		transform.DOScale(1.1f, 0.5f);
		playerCardHolder.SetAttackButotn(false);
		cardChoose.ClearHolders();

	}
	public void SetFellowSkillActive(bool isTrue)
	{
		fellowskillInBattle.SetInteractable(isTrue);
	}

	public CardsInHolders GetCardsInHolder()
	{
		return new CardsInHolders(enemyCardHolder.FilledCards, playerCardHolder.FilledCards);
	}

	public override void Execute(string eventcode, object args)
	{
		switch (eventcode)
		{
			case "UseNeliInBattle":
				CostNeili((int)args);
				break;
			case "UseTiliInBattle":
				CostTili((int)args);
				break;
			case "ChangeStrPointInBattle":
				ChangeStrPoint((int)args);
				break;
			case "ResetFollowSkill":
				fellowskillInBattle.ResetCD();
				break;
		}
	}

	public void CostTili(int value)
	{
		// Couraged lowers the cost, clamped so it never goes below 0: a cost of 5 with Couraged 7
		// costs nothing.
		if (gameData.Stats.stats.ContainsKey(StatType.Couraged))
		{
			value = Mathf.Clamp(value - gameData.Stats.stats[StatType.Couraged], 0, value);
		}
		gameData.ChangeTili(-value);
		Debug.Log(tiliCache + "  " + gameData.Tili);
		// Red when Tili fell since the cached value, green when it rose, and no flash when
		// unchanged.
		if (tiliCache > gameData.Tili)
		{
			TiliValue.color = Color.red;
			TiliValue.DOColor(StaticData.tiliColor, 1f).SetEase(Ease.InQuint);
			TiliValue.BuffHint();
		}
		else if (tiliCache < gameData.Tili)
		{
			TiliValue.color = Color.green;
			TiliValue.DOColor(StaticData.tiliColor, 1f).SetEase(Ease.InQuint);
			TiliValue.BuffHint();
		}
		tiliCache = gameData.Tili;
		TiliValue.text = gameData.Tili + "/" + gameData.MaxTili;
	}

	/// <summary>
	/// Works like CostTili but for Neili, with the cost reduced by the Energetic stat.
	/// </summary>
	public void CostNeili(int value)
	{
		if (gameData.Stats.stats.ContainsKey(StatType.Energetic))
		{
			value = Mathf.Clamp(value - gameData.Stats.stats[StatType.Energetic], 0, value);
		}
		gameData.ChangeNeili(-value);
		if (neiliCache > gameData.Neili)
		{
			NeiliValue.color = Color.red;
			NeiliValue.DOColor(StaticData.neiliColor, 1f).SetEase(Ease.InQuint);
			NeiliValue.BuffHint();
		}
		else if (neiliCache < gameData.Neili)
		{
			NeiliValue.color = Color.green;
			NeiliValue.DOColor(StaticData.neiliColor, 1f).SetEase(Ease.InQuint);
			NeiliValue.BuffHint();
		}
		neiliCache = gameData.Neili;
		NeiliValue.text = gameData.Neili + "/" + gameData.MaxNeili;
	}

	public void UpdateFellowSkillsCD()
	{
		fellowskillInBattle.TurnOver();
	}

	public void ChangeStrPoint(int amount)
	{
		// Kept within 0 to maxStrPoint; any amount that is not positive flashes red, even when
		// clamping leaves the value unchanged.
		sharedInfoInBattle.strPoint = Mathf.Clamp(sharedInfoInBattle.strPoint + amount, 0, StaticData.maxStrPoint);
		strPointValue.color = amount > 0 ? Color.green : Color.red;
		strPointValue.DOColor(StaticData.strColor, 1f).SetEase(Ease.InQuint);
		strPointValue.text = sharedInfoInBattle.strPoint + "/" + StaticData.maxStrPoint;
		strPointValue.BuffHint();
	}

	/// <summary>
	/// Checked every frame while the object is active, in any game mode.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.K))
		{
			SendEvent("PlayerDealCardDmgAct", 100);
		}
	}

	public void ClearAllHolders()
	{
		cardChoose.ClearHolders();
		playerCardHolder.ClearHolders();
		enemyCardHolder.ClearHolders();
	}

	/// <summary>
	/// Clears the i-th holder position on both the player and enemy sides.
	/// </summary>
	public void ClearCardHold(int i)
	{
		playerCardHolder.ClearCards(i);
		enemyCardHolder.ClearCards(i);
	}
}
