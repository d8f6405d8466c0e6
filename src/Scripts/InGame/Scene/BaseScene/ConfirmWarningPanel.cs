/*
 * Awake stores the panel as the static Instance and wires both buttons, so Instance is usable only
 * once this object has been awake. ShowPanel fills the text for a WarningPanelType, keeps the
 * callback and shows the panel; Confirm hides it before running the callback, Cancel only hides
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 二次确认面板 子物体: "Content"(Text) "Confirm"(Button) "Cancel"(Button)
/// 场景中为激活状态 Awake后隐藏
/// </summary>
public class ConfirmWarningPanel : MonoBehaviour
{
    public enum WarningPanelType
    {
        Sleep,
    }

    public static ConfirmWarningPanel Instance;

    private static readonly Dictionary<WarningPanelType, string> warningContents = new Dictionary<WarningPanelType, string>
    {
        { WarningPanelType.Sleep, "今天还有行动点没有用完，确定要休息吗？" },
    };

    private Text contentText;
    private Action confirmAction;

    private void Awake()
    {
        Instance = this;
        contentText = transform.Find("Content").GetComponent<Text>();
        transform.Find("Confirm").GetComponent<Button>().onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            confirmAction?.Invoke();
        });
        transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(() => gameObject.SetActive(false));
        gameObject.SetActive(false);
    }

    public void ShowPanel(WarningPanelType type, Action onConfirm)
    {
        // Every WarningPanelType needs an entry in warningContents, or this indexer throws
        // KeyNotFoundException.
        contentText.text = warningContents[type];
        // Each call replaces the previous callback, which stays stored after the panel closes.
        confirmAction = onConfirm;
        gameObject.SetActive(true);
    }
}
