/*
 * Tooltip holder: pointer enter shows it and exit hides it. isShowing is tracked even without a
 * tipText, and SetTip refreshes the visible text only while showing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 悬停提示 鼠标进入或UpdateTip时显示 离开或Hide时隐藏
/// tipText为提示框里的Text(可不填 只记录内容)
/// </summary>
public class ToolTipSetting : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string tipContent;
    public bool isShowing;
    [SerializeField] private Text tipText;

    public void SetTip(string content)
    {
        tipContent = content;
        // Content set while hidden appears on the next show.
        if (isShowing)
        {
            UpdateTip();
        }
    }

    public void UpdateTip()
    {
        isShowing = true;
        if (tipText != null)
        {
            tipText.text = tipContent;
            tipText.gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        isShowing = false;
        if (tipText != null)
        {
            tipText.gameObject.SetActive(false);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        UpdateTip();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Hide();
    }
}
