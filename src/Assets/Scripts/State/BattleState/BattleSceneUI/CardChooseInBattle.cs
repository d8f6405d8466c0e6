/*
 * Manages the player's hand during battle: a row of slots, each holding one card, laid out evenly
 * and animated in. Cards arrive through the InitPanel methods or returned-card events. Pressing a
 * slot checks costs during the Miji pace, sends DragCard and removes the card from the hand. The
 * cards and cardSlots lists stay aligned by index, so cards[i] sits in cardSlots[i], and every add
 * and removal keeps that pairing.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game;

public class CardChooseInBattle : MonoBase
{
	private List<EventTriggerScriptable> cardSlots;
	[SerializeField] private GameObject cardSlotPrefab;
	private int initCardsNumber = 5;
	private List<SingleCard> cards;
	private Transform cardStartPos;
	private float maxDistance = 80f;
	private float cardWidth = 138f;
	private float width;
	private SharedInfoInBattle sharedInfoInBattle;
	private MijiCardDesInBattle mijiCardDes;
	private GameData gd;
	public void Init(SharedInfoInBattle _shareinfo)
	{
		base.Init();
		cardSlots = new List<EventTriggerScriptable>();
		cardStartPos = transform.Find("CardStartPos");
		for (int i = 0; i < initCardsNumber; i++)
		{
			EventTriggerScriptable slot = Instantiate(cardSlotPrefab).GetComponent<EventTriggerScriptable>();
			cardSlots.Add(slot);
			slot.transform.SetParent(transform);
			slot.transform.localScale = Vector3.one;
			slot.name = string.Format("Card{0}", i.ToString());
			// Each slot's press handler captures its own slot object, not the loop index, so it
			// still finds the right slot after slots are reordered.
			cardSlots[i].SetPointerDownAction(() => MouseDownAct(slot));
		}

		cards = new List<SingleCard>();
		mijiCardDes = GetComponentInChildren<MijiCardDesInBattle>(true);
		mijiCardDes.Init();

		RegisterEvent("DragCardCancel");
		RegisterEvent("DragCardCompleted");
		RegisterEvent("ReturnBaseCardToChooseCard");
		width = 510;
		gd = GameManager.Instance.GameData;
		sharedInfoInBattle = _shareinfo;
	}

	/// <summary>
	/// Moves every slot to the start position at half scale and disables it, then sends the slots
	/// one by one to their arranged positions. Each slot is re-enabled only when its move
	/// completes. Miji cards run 1.5 times faster, with a 0.5 s move and about 0.13 s stagger
	/// instead of 0.75 s and 0.2 s.
	/// </summary>
	IEnumerator FlyIn(bool isBaseCard)
	{
		Vector2[] endPos = new Vector2[cardSlots.Count];
		for (int i = 0; i < cardSlots.Count; i++)
		{
			endPos[i] = cardSlots[i].transform.localPosition;
			cardSlots[i].transform.localPosition = cardStartPos.localPosition;
			cardSlots[i].transform.localScale = Vector2.one * 0.5f;
			cardSlots[i].enabled = false;
		}
		float divide = isBaseCard ? 1f : 1.5f;
		for (int i = 0; i < cardSlots.Count; i++)
		{
			int index = i;
			cardSlots[i].transform.DOLocalMove(endPos[i], 0.75f / divide).SetEase(Ease.InCubic).OnComplete(()=> cardSlots[index].enabled = true);
			cardSlots[i].transform.DOScale(Vector2.one, 0.7f / divide);
			yield return new WaitForSeconds(0.2f / divide);
		}
		yield return null;
	}

	/// <summary>
	/// Spreads the first cardNumbers slots from the left edge, with spacing capped at maxDistance.
	/// With width 510 and 5 cards, fitDistance is (510-69)/5 = 88.2, so spacing is 80 and x runs
	/// -186, -106, -26, 54, 134; with 7 cards spacing drops to 63.
	/// </summary>
	private void ArrangeCards(int cardNumbers)
	{
		//按牌的数量确定distance
		//牌的宽度与width相关

		float fitDistance = (width - cardWidth / 2) / cardNumbers;
		float distance = fitDistance < maxDistance ? fitDistance : maxDistance;
		for (int i = 0; i < cardNumbers; i++)
		{
			cardSlots[i].transform.localPosition = new Vector3(-width / 2 + cardWidth / 2 + distance * i, 0, 0);
		}
	}

	public void InitPanel_BaseCard(List<SingleBaseCard> baseCards)
	{
		for (int i = 0; i < baseCards.Count; i++)
		{
			SetCard(i, baseCards[i]);
		}
		ArrangeCards(cards.Count);
		StartCoroutine(FlyIn(true));
	}

	/// <summary>
	/// Closes and hides all current cards, then fills slots from index 0, creating extra slots when
	/// there are more Miji cards than slots.
	/// </summary>
	public void InitPanel_MijiCard(List<SingleMijiCard> mijiCards)
	{
		for (int i = 0; i < cards.Count; i++)
		{
			if (cards[i] != null)
			{
				cards[i].CloseCard();
			}
			cardSlots[i].gameObject.SetActive(false);
		}
		cards.Clear();
		for (int i = 0; i < mijiCards.Count; i++)
		{
			if (cardSlots.Count <= i)
			{
				var slot = Instantiate(cardSlotPrefab).GetComponent<EventTriggerScriptable>();
				cardSlots.Add(slot);
				slot.transform.SetParent(transform);
				slot.transform.localScale = Vector3.one;
				slot.SetPointerDownAction(() => MouseDownAct(slot));
			}
			SetCard(i, mijiCards[i]);
		}
		ArrangeCards(cards.Count);
		StartCoroutine(FlyIn(false));
	}

	/// <summary>
	/// Appends to cards, so index should equal the current cards.Count to keep the lists aligned.
	/// </summary>
	public void SetCard(int index, SingleCard card)
	{
		cards.Add(card);
		card.transform.SetParent(cardSlots[index].transform);
		cardSlots[index].gameObject.SetActive(true);
		card.transform.localPosition = Vector3.zero;
		card.transform.localScale = Vector3.one;
		card.transform.localRotation = Quaternion.Euler(Vector3.zero);
	}

	private void MouseDownAct(EventTriggerScriptable thisButton)
	{
		if (BattleSceneUI.operMode == OperMode.Fellow)
		{
			return;
		}
		SingleCard card = cards[cardSlots.IndexOf(thisButton)];
		if (card == null)
		{
			return;
		}
		if (sharedInfoInBattle.currentPace == BattlePace.Miji)
		{
			SingleMijiCard mijicard = (SingleMijiCard)card;
			if (sharedInfoInBattle.strPoint < mijicard.CardInfo.costStr)
			{
				WarningMsgManager.Instance.ShowMsg("策略点不足", WarningColor.Red);
				return;
			}
			// The Couraged stat lowers the needed Tili: a cost of 5 with Couraged 2 passes when
			// Tili is at least 3. Energetic does the same for Neili below.
			if (gd.Tili < mijicard.CardInfo.costTili - (gd.Stats.stats.ContainsKey(StatType.Couraged) ? gd.Stats.stats[StatType.Couraged] : 0))
			{
				WarningMsgManager.Instance.ShowMsg("体力不足", WarningColor.Red);
				return;
			}
			if (gd.Neili < mijicard.CardInfo.costNeiLi - (gd.Stats.stats.ContainsKey(StatType.Energetic) ? gd.Stats.stats[StatType.Energetic] : 0))
			{
				WarningMsgManager.Instance.ShowMsg("内力不足", WarningColor.Red);
				return;
			}
			mijiCardDes.ShowMiji(mijicard.CardInfo);
		}
		// All slots stay disabled until DragCardCancel or DragCardCompleted re-enables them, so
		// only one card is dragged at a time.
		foreach (var slot in cardSlots)
		{
			slot.enabled = false;
		}
		SendEvent("DragCard", card);
		// Removing the card and moving its slot to the end shifts both lists the same way, keeping
		// the remaining cards paired with their slots.
		cards.Remove(card);
		thisButton.gameObject.SetActive(false);
		cardSlots.Remove(thisButton);
		thisButton.transform.SetAsLastSibling();
		cardSlots.Add(thisButton);
		ArrangeCards(cards.Count);
		BattleSceneUI.operMode = OperMode.DragingCard;
        Sound.Instance.PlayEffect("卡牌拾取");
	}

	public void ClearHolders()
	{
		for (int i = 0; i < cards.Count; i++)
		{
			if (cards[i] != null)
			{
				cards[i].CloseCard();
			}
			cardSlots[i].gameObject.SetActive(false);
		}
		cards.Clear();
	}

	public override void Execute(string eventcode, object args)
	{
		switch (eventcode)
		{//从拖拽被单位种返回
			case "ReturnBaseCardToChooseCard":
				// A returned card takes the first free slot after the held cards.
				SetCard(cards.Count, (SingleCard)args);
				ArrangeCards(cards.Count);
                Sound.Instance.PlayEffect("卡牌取消");
                break;
			case "DragCardCancel":
				foreach (var slot in cardSlots)
				{
					slot.enabled = true;
				}
				SetCard(cards.Count, (SingleCard)args);
				ArrangeCards(cards.Count);
                Sound.Instance.PlayEffect("卡牌取消");
                mijiCardDes.HideDes();
				break;

			case "DragCardCompleted":
				foreach (var slot in cardSlots)
				{
					slot.enabled = true;
				}
                Sound.Instance.PlayEffect("卡牌取消");
                mijiCardDes.HideDes();
                break;
		}
	}
}
