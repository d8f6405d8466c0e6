/*
 * Fills a skill card's icon, description, title, cost pips, cost number and level frame from a
 * CardInfo, reading the player's GameData stats to lower the displayed cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleMijiCard : SingleCard
{
    [SerializeField]Image cardImage;
    [SerializeField] Text des;
    [SerializeField] Image skillImg;
    [SerializeField] Text cost;
    [SerializeField] Text title;

    [SerializeField] Image[] points;

    private CardInfo cardInfo;

    public CardInfo CardInfo { get { return cardInfo; } }
    public void ShowValue(CardInfo _cardInfo)
    {
        GameData data = GameManager.Instance.GameData;
        skillImg.sprite = SpriteManager.Instance.GetSkillIcon(_cardInfo.ID);
        des.text = _cardInfo.description;
        title.text = _cardInfo.Name;
        cardInfo = _cardInfo;

        // Lights the first costStr of three pips and turns off the rest, touching a pip only when
        // its state must change; points needs at least three entries.
        for (int i = 0; i < 3; i++)
        {
            if(i < _cardInfo.costStr && !points[i].enabled)
            {
                //把他给点亮
                points[i].enabled = true;
            }
            else if(i >= _cardInfo.costStr && points[i].enabled)
            {
                points[i].enabled = false;
            }
        }

        // A positive costNeiLi takes priority over costTili. The matching stat stack is subtracted
        // and clamped to the range 0 to cost: a cost of 3 with 5 stacks shows nothing, since a
        // zero cost leaves the text empty.
        if (_cardInfo.costNeiLi > 0)
        {
            cost.color = StaticData.neiliColor;

            int neiliCost = _cardInfo.costNeiLi;
            neiliCost = data.Stats.stats.ContainsKey(StatType.Energetic) ? Mathf.Clamp(neiliCost - data.Stats.stats[StatType.Energetic], 0, neiliCost) : neiliCost;

            cost.text = neiliCost == 0? string.Empty : $"{neiliCost}";
        }
        else
        {
            cost.color = StaticData.tiliColor;
            int tiliCost = _cardInfo.costTili;
            tiliCost = data.Stats.stats.ContainsKey(StatType.Couraged) ? Mathf.Clamp(tiliCost - data.Stats.stats[StatType.Couraged], 0, tiliCost) : tiliCost;
            cost.text = tiliCost == 0? string.Empty : $"{tiliCost}";
        }

        cardImage.sprite = SpriteManager.Instance.GetMijiCardImage((int)cardInfo.itemLevel - 1);
    }
}
