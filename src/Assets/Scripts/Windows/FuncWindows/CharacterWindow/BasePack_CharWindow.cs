/*
 * Fills a character-window panel with the current day and money from the game data, each number
 * colored red, and fades both texts in over 0.2 seconds. Init must run before InitPanel so that
 * both text references exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasePack_CharWindow : MonoBehaviour
{
    Text baseDayText;
    Text baseMoneyText;

    public void Init()
    {
        baseDayText = transform.Find("BaseInfo/BaseDay").GetComponent<Text>();
        baseMoneyText = transform.Find("BaseInfo/BaseMoney").GetComponent<Text>();
    }

    public void InitPanel()
    {
        gameObject.SetActive(true);

        baseDayText.text = string.Format("江湖闯荡 第 {0} 天", Singleton<GameManager>.Instance.GameData.CurrentDay.ToString().WrapColorDeco("ff0000ff"));
        baseMoneyText.text = string.Format("目前身上的盘缠 {0} 两", Singleton<GameManager>.Instance.GameData.Money.ToString().WrapColorDeco("ff0000ff"));
        baseDayText.Fade(0f, 1f, 0.2f, null);
        baseMoneyText.Fade(0f, 1f, 0.2f, null);        
    }

}
