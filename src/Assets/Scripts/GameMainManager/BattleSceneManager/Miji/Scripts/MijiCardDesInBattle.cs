/*
 * Shows a fading tooltip that describes a card in rich text: its name, which own or enemy cards it
 * can target, its attribute description, and any non-zero costs. ShowMiji builds the text and
 * fades the panel in. HideDes fades it out and deactivates the panel when the fade ends. Init must
 * run first to cache the text and the canvas group.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MijiCardDesInBattle : MonoBehaviour
{
    private Text desText;
    private CanvasGroup canvasGroup;
    public void Init()
    {
        desText = transform.Find("DesContent").GetComponent<Text>();
        canvasGroup = GetComponent<CanvasGroup>();
        gameObject.SetActive(false);
    }

    public void ShowMiji(CardInfo cardInfo)
    {
        gameObject.SetActive(true);
        // Killing any running tween first stops a pending hide from deactivating the panel in the
        // middle of this show.
        canvasGroup.DOKill();
        canvasGroup.Fade(0, 1, 0.5f);
        string content =
            $"{AllExtension.WrapSizeDeco(AllExtension.WrapColorDeco(cardInfo.Name, "F88512ff"), 22)}\n";

        content += GetTargetDes(cardInfo);
        content += AllExtension.WrapSizeDeco(cardInfo.cardAtrDes, 20);
        content += GetCost(cardInfo);
        desText.text = content;
    }

    /// <summary>
    /// For each side, having both the attack and the defense target collapses into a single "any
    /// card" label. Example: SelfAtk with EnemyDef gives the own-attack label, a comma, then the
    /// enemy-defense label. With no targets, the line holds only the label prefix.
    /// </summary>
    private string GetTargetDes(CardInfo cardInfo)
    {
        string cont = "作用目标： ";
        string selfTarget = string.Empty;
        string enemyTarget = string.Empty;
        if (cardInfo.mijiCardTypes.Contains(MijiCardTarget.SelfAtk) &&
            cardInfo.mijiCardTypes.Contains(MijiCardTarget.SelfDef))
        {
            selfTarget = "己方<color=gray>任意</color>牌";
        }
        else if(cardInfo.mijiCardTypes.Contains(MijiCardTarget.SelfAtk))
        {
            selfTarget = "己方<color=red>攻击</color>牌";
        }
        else if (cardInfo.mijiCardTypes.Contains(MijiCardTarget.SelfDef))
        {
            selfTarget = "己方<color=yellow>防御</color>牌";
        }
        
        
        if (cardInfo.mijiCardTypes.Contains(MijiCardTarget.EnemyAtk) &&
            cardInfo.mijiCardTypes.Contains(MijiCardTarget.EnemyDef))
        {
            enemyTarget = "敌方<color=gray>任意</color>牌";
        }
        else if(cardInfo.mijiCardTypes.Contains(MijiCardTarget.EnemyAtk))
        {
            enemyTarget = "敌方<color=red>攻击</color>牌";
        }
        else if (cardInfo.mijiCardTypes.Contains(MijiCardTarget.EnemyDef))
        {
            enemyTarget = "敌方<color=yellow>防御</color>牌";
        }

        
        return cont + selfTarget + (!selfTarget.IsNullOrEmpty() && !enemyTarget.IsNullOrEmpty() ? ", " : string.Empty) + enemyTarget + "\n";
    }

    /// <summary>
    /// Each cost is appended on its own new line only when it is greater than 0, so a card that
    /// costs nothing adds no cost text at all.
    /// </summary>
    private string GetCost(CardInfo cardInfo)
    {
        return
            $"{(cardInfo.costTili > 0 ? $"\n消耗{AllExtension.WrapColorDeco("体力", "fde17fff")}:{cardInfo.costTili.ToString()}" : string.Empty)}{(cardInfo.costNeiLi > 0 ? $"\n消耗{AllExtension.WrapColorDeco("内力", "7fa7fdff")}:{cardInfo.costNeiLi.ToString()}" : string.Empty)}{(cardInfo.costStr > 0 ? $"\n消耗{AllExtension.WrapColorDeco("策略点", "F88512ff")}:{cardInfo.costStr.ToString()}" : string.Empty)}";
    }

    public void HideDes()
    {
        canvasGroup.DOKill();
        // The panel is deactivated only in the fade's completion callback. A later ShowMiji kills
        // this tween, so that deactivation never happens.
        canvasGroup.Fade(1, 0, 0.5f, () => gameObject.SetActive(false));
    }
    
}
