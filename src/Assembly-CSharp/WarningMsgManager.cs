/*
 * Shows stacked, timed warning messages in one text box, one per line with the oldest on top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WarningMsgManager : MonoBehaviour
{
    public Text ShowBox;
    public Text ShowBoxVisual;
    public static WarningMsgManager Instance;
    private List<string> allStrings = new List<string>();

    protected void Awake()
    {
        Instance = this;

        ShowBox.gameObject.SetActive(false); //隐藏显示框
    }

    public void ShowMsg(string Msg,WarningColor color=WarningColor.Red)
    {
        // Red, the default, has no case, so such messages keep their plain text.
        switch (color)
        {
            case WarningColor.Gold:
                Msg = string.Format("{0}{1}</color>", StaticData.ColorGold_RichText, Msg);
                break;
            case WarningColor.Recipe:
                Msg = string.Format("{0}{1}</color>", StaticData.ColorGreen_RichText, Msg);
                break;
            case WarningColor.white:
                Msg = string.Format("<color=white>{0}</color>", Msg);
                break;
            case WarningColor.blue:
                Msg = string.Format("{0}{1}</color>", StaticData.ColorBlue_RichText, Msg);
                break;
        }
        
        allStrings.Add(Msg);
        ShowBox.gameObject.SetActive(true); //显示警告框

        ReShowString();
        // Each message schedules one removal, and RemoveString always drops the first entry, so
        // messages expire oldest first; with a 3 second duration, messages at 0 s and 1 s vanish
        // at 3 s and 4 s.
        Invoke("RemoveString", StaticData.warningMsgDuration);//按顺序自动撤销
        
    }

    private void ReShowString()//合并所有字符串并展示
    {
        var combinedText = string.Empty;
        var index = 0;
        foreach (var msg in allStrings)
        {
            combinedText += msg;
            
            // A newline goes between entries only, not after the last.
            if (index != allStrings.Count-1)
            {
                combinedText += "\n";
            }

            index++;
        }

        ShowBoxVisual.text=ShowBox.text = combinedText;
        // Once the last message is removed the text is empty and the box hides.
        if (combinedText.IsNullOrEmpty()) //字符串为空时关闭框
        {
            ShowBox.gameObject.SetActive(false);
        }
    }

    private void RemoveString()//移除字符串
    {
        allStrings.RemoveAt(0); //第一个被激活，时间到后将第一个移除
        ReShowString();
    }
}
