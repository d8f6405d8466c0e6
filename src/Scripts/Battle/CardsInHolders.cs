/// <summary>
/// Holds both sides' base cards; the same index in the two arrays meets in one duel.
/// </summary>
public class CardsInHolders
{
    public SingleBaseCard[] enemyCards;

    public SingleBaseCard[] playerCards;

    public CardsInHolders(SingleBaseCard[] enemyCards, SingleBaseCard[] playerCards)
    {
        this.enemyCards = enemyCards;
        this.playerCards = playerCards;
    }
}
