/*
 * Recycles card objects with one queue each for attack, defense and Miji cards. A Get call
 * dequeues a pooled card or instantiates a new one, then fills in its value and opens it either
 * way. Each new card receives a return callback in Init that puts it back into its own queue and
 * reparents it under the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game;

public class CardPool : MonoBehaviour
{
	public GameObject attackCardPrefab, defenseCardPrefab, mijiCardPrefab;
	private Queue<SingleBaseCard> attackCardsPool = new Queue<SingleBaseCard>();
	private Queue<SingleBaseCard> defenseCardsPool = new Queue<SingleBaseCard>();
	private Queue<SingleMijiCard> mijiCardsPool = new Queue<SingleMijiCard>();
	public SingleBaseCard GetBaseCard(BaseCard baseCard)
	{
		// Any type other than Attack is treated as defense.
		if (baseCard.cardType == CardType.Attack)
		{
			return GetAttackCard(baseCard);
		}
		else
		{
			return GetDefenseCard(baseCard);
		}
	}

	private SingleBaseCard GetAttackCard(BaseCard baseCard)
	{
		if (attackCardsPool.Count > 0)
		{
			SingleBaseCard card = attackCardsPool.Dequeue();
			card.ShowValue(baseCard.value);
			card.OpenCard();
			return card;
		}
		else
		{
			SingleBaseCard card = CreateAttackCard();
			card.ShowValue(baseCard.value);
			card.OpenCard();
			return card;
		}
	}

	private SingleBaseCard GetDefenseCard(BaseCard baseCard)
	{
		if (defenseCardsPool.Count > 0)
		{
			SingleBaseCard card = defenseCardsPool.Dequeue();
			card.ShowValue(baseCard.value);
			card.OpenCard();
			return card;
		}
		else
		{
			SingleBaseCard card = CreattDefenseCard();
			card.ShowValue(baseCard.value);
			card.OpenCard();
			return card;
		}
	}

	public SingleMijiCard GetMijiCard(string id)
	{
		// The card data is looked up by id before choosing between a pooled and a new card.
		CardInfo carInfo = DataBaseAccess.GetCard(id);
		if (mijiCardsPool.Count > 0)
		{
			SingleMijiCard card = mijiCardsPool.Dequeue();
			card.ShowValue(carInfo);
			card.OpenCard();
			return card;
		}
		else
		{
			SingleMijiCard card = CreateMijiCard();
			card.ShowValue(carInfo);
			card.OpenCard();
			return card;
		}
	}
	private SingleBaseCard CreateAttackCard()
	{
		SingleBaseCard card = Instantiate(attackCardPrefab).GetComponent<SingleBaseCard>();
		// The callback lets the card put itself back into the attack queue.
		card.Init(CardType.Attack, BackToAttackQueue);
		return card;
	}
	private void BackToAttackQueue(SingleCard card)
	{
		attackCardsPool.Enqueue((SingleBaseCard)card);
		// Reparenting under the pool detaches the card from whatever slot held it.
		card.transform.SetParent(transform);
	}

	private SingleBaseCard CreattDefenseCard()
	{
		SingleBaseCard card =Instantiate(defenseCardPrefab).GetComponent<SingleBaseCard>();
		card.Init(CardType.Defense, BackToDefenseQueue);
		return card;
	}
	/// <summary>
	/// The cast assumes only defense cards are returned here, which holds for cards built by
	/// CreattDefenseCard.
	/// </summary>
	private void BackToDefenseQueue(SingleCard card)
	{
		defenseCardsPool.Enqueue((SingleBaseCard)card);
		card.transform.SetParent(transform);
	}

	private SingleMijiCard CreateMijiCard()
	{
		SingleMijiCard card = Instantiate(mijiCardPrefab).GetComponent<SingleMijiCard>();
		card.Init(CardType.Miji, BackToMijiQueue);
		return card;
	}
	private void BackToMijiQueue(SingleCard card)
	{
		mijiCardsPool.Enqueue((SingleMijiCard)card);
		card.transform.SetParent(transform);
	}


}
