/*
 * Shows five save slots, the first five children of this object, each needing a CanvasGroup, an
 * EventTriggerScriptable and a ContentText child. Init caches those parts; InitPanel hides every
 * slot, points its click at Save or Load and starts StartAnimCo, which fades and enables the slots
 * one by one. Save stores the game in a slot and refreshes its label; Load resets GameData and
 * loads the scene whose map matches the slot's saved map.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaveLoadPack_System : MonoBehaviour
{
    public enum SLMode
    {
        Save = 0,
        Load = 1
    }

    #region//value
    CanvasGroup[] canvasGroups;
    Text[] contentTexts;
    EventTriggerScriptable[] eventTriggers;
    Coroutine animCo;
    #endregion

    #region//Function
    public void Init()
    {
        canvasGroups = new CanvasGroup[5];
        contentTexts = new Text[5];
        eventTriggers = new EventTriggerScriptable[5];
        for (int i = 0; i < 5; i++)
        {
            Transform tr = transform.GetChild(i);
            canvasGroups[i] = tr.GetComponent<CanvasGroup>();
            contentTexts[i] = tr.Find("ContentText").GetComponent<Text>();
            eventTriggers[i] = tr.GetComponent<EventTriggerScriptable>();
        }
    }

    public void InitPanel(SLMode mode)
    {
        // Stops an earlier fade-in so it can't keep applying the old mode's flags.
        if (animCo != null)
        {
            StopCoroutine(animCo);
        }

        bool[] interactable = new bool[5];
        for (int i = 0; i < 5; i++)
        {
            // A fresh copy for the lambda: the for variable i is shared by all iterations, so
            // capturing it would make every slot act on 5.
            int index = i;
            canvasGroups[i].DOKill(false);
            canvasGroups[i].alpha = 0f;
            canvasGroups[i].interactable = false;

            // Example: in Save mode slot 0 is locked and 1 to 4 open; in Load mode only slots with
            // saved data open, slot 0 included.
            bool isEmpty = !InitText(i);
            //0号为自动存档
            interactable[i] = mode == SLMode.Save ? i != 0 : !isEmpty;
            eventTriggers[i].SetClickAction(() =>
            {
                if (mode == SLMode.Save)
                    Save(index);
                else
                    Load(index);
            });
        }
        animCo = StartCoroutine(StartAnimCo(interactable));
    }

    bool InitText(int index)
    {
        SavedData data = Singleton<GameManager>.Instance.GetSavedData(index);
        contentTexts[index].text = data == null ? "未记录" :
            string.Format("{0} 第{1}天", ((Map)data.currentMap).ToString().WrapColorDeco("fde17fff"), data.currentDay.ToString());
        return data != null;
    }

    void Save(int index)
    {
        Singleton<GameManager>.Instance.SaveData(index);
        InitText(index);
        Singleton<Sound>.Instance.PlayEffect("点选标签");
    }

    void Load(int index)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.GameData.Init();
        gameManager.isFirstTimeGame = false;

        Map scnMap = (Map)gameManager.GetSavedData(index).currentMap;
        SceneControl.SceneName scnName = SceneControl.SceneName.Main;
        // If no scene maps to the saved map, Main is used; if several do, the last one enumerated
        // wins.
        foreach (KeyValuePair<SceneControl.SceneName, Map> kv in StaticData.MapOfScene)
        {
            if (kv.Value == scnMap)
            {
                scnName = kv.Key;
            }
        }

        gameManager.LoadScene(scnName, index);
        Singleton<Sound>.Instance.PlayEffect("点选标签");
    }

    IEnumerator StartAnimCo(bool[] itemInteractable)
    {
        for (int i = 0; i < 5; i++)
        {
            eventTriggers[i].enabled = itemInteractable[i];
            canvasGroups[i].DOFade(itemInteractable[i] ? 1f : 0.7f, 0.5f);
            canvasGroups[i].interactable = itemInteractable[i];
            // Slots start 0.15 s apart, so the last starts 0.6 s after the first; each fades over
            // 0.5 s to alpha 1 if interactable, else 0.7.
            yield return new WaitForSeconds(0.15f);
        }
    }
    #endregion
}
