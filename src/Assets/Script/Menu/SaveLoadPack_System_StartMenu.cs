/*
 * Builds the start-menu load panel from the first five children of this object, one ItemPack per
 * save slot 0–4. Init wraps each child's CanvasGroup, ContentText label and EventTriggerScriptable
 * once. Each time the panel opens, InitPanel stops any running fade, resets every slot, fills its
 * label from GameManager's saved data and binds its load action. It then starts a coroutine that
 * fades the slots in one after another, and only slots holding saved data become clickable.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SaveLoadPack_System_StartMenu : MonoBehaviour
{
    /// <summary>
    /// UI pieces of one save slot; index is the slot number later passed to GetSavedData and
    /// LoadScene.
    /// </summary>
    private class ItemPack
    {
        public CanvasGroup _canvasGroup;
        Text contentText;

        EventTriggerScriptable _eventTriggerScriptable;

        public bool isEmpty;

        int index;

        public ItemPack(CanvasGroup canvasGroup, Text contentText, EventTriggerScriptable eventTriggerScriptable, int _index)
        {
            _canvasGroup = canvasGroup;
            this.contentText = contentText;
            _eventTriggerScriptable = eventTriggerScriptable;
            this.index = _index;
            isEmpty = true;
        }


        public void Reset()
        {
            // Killing tweens without completing them stops a half-finished fade from overwriting
            // the alpha reset below.
            _canvasGroup.DOKill(false);
            _canvasGroup.alpha = 0f;
            _canvasGroup.interactable = false;
        }

        public void SetInteractive(bool isActive)
        {
            // Slots with data fade to full opacity; empty ones fade to 0.7 with their click
            // trigger disabled, so they stay visible but dimmed.
            if(isActive)
            {
                _eventTriggerScriptable.enabled = true;
                _canvasGroup.DOFade(1f, 0.5f);
                _canvasGroup.interactable = true;
            }
            else
            {
                _eventTriggerScriptable.enabled = false;
                _canvasGroup.DOFade(0.7f, 0.5f);
                _canvasGroup.interactable = false;
            }
        }
        public void InitText(string content = "")
        {
            // An empty title shows placeholder text and marks the slot empty, which later keeps it
            // non-interactive.
            contentText.text = content.IsNullOrEmpty() ? "未记录" : content;
            isEmpty = content.IsNullOrEmpty();
        }

        public void SetLoadBtn()
        {
            // On click: reset GameData, mark the game as not new, find the scene whose map equals
            // the slot's saved current map, and load it with this slot index; Main is used when no
            // map matches.
            _eventTriggerScriptable.SetClickAction(() =>
            {
                Singleton<GameManager>.Instance.GameData.Init();
                int thisIndex = index;
                Singleton<GameManager>.Instance.isFirstTimeGame = false;

                Map scnMap = (Map)Singleton<GameManager>.Instance.GetSavedData(index).currentMap;
                SceneControl.SceneName scnName = SceneControl.SceneName.Main;
                // If several scenes map to the same Map, the last match in enumeration order wins.
                foreach(KeyValuePair<SceneControl.SceneName, Map> kv in StaticData.MapOfScene)
                {
                    if(kv.Value == scnMap)
                    {
                        scnName = kv.Key;
                    }
                }

                Singleton<GameManager>.Instance.LoadScene(scnName, thisIndex);
                Singleton<Sound>.Instance.PlayEffect("点选标签");
            });

        }
    }

    ItemPack[] _itemPacks;

    public void Init()
    {
        _itemPacks = new ItemPack[5];
        for(int i = 0; i < 5; i++)
        {
            Transform tr = transform.GetChild(i);
            _itemPacks[i] = new ItemPack(tr.GetComponent<CanvasGroup>(), tr.Find("ContentText").GetComponent<Text>(), tr.GetComponent<EventTriggerScriptable>(), i);
        }
    }

    public void InitPanel()
    {
        // Stopping the earlier coroutine keeps a previous opening's staggered fades from running
        // alongside the new ones.
        if(animCo != null)
        {
            StopCoroutine(animCo);
        }

        //reset temporal props
        for(int i = 0; i < 5; i ++)
        {
            _itemPacks[i].Reset();

            var savedData = Singleton<GameManager>.Instance.GetSavedData(i);
            _itemPacks[i].InitText(GetTitleFromSavedData(savedData));
            _itemPacks[i].SetLoadBtn();
        }
        var arr = SetInteractableByMode();
        animCo = StartCoroutine(StartAnimCo(arr));
        

        
    }

    /// <summary>
    /// One flag per slot, true where saved data exists; saves in slots 1 and 3 give {false, true,
    /// false, true, false}.
    /// </summary>
    bool[] SetInteractableByMode()
    {
        bool[] arr = new bool[5];
        arr[0] = false;
        for (int i = 0; i < 5; i ++ )
        {
            arr[i] = !_itemPacks[i].isEmpty;
        }

        return arr;
    }

    Coroutine animCo;
    IEnumerator StartAnimCo(bool[] itemInteractable)
    {
        for(int i = 0; i < 5; i ++)
        {
            _itemPacks[i].SetInteractive(itemInteractable[i]);
            // Slots start 0.15 s apart, so the fifth begins its 0.5 s fade 0.6 s after the first.
            yield return new WaitForSeconds(0.15f);
        }
    }

    string GetTitleFromSavedData(SavedData data)
    {
        if(data == null)
        {
            return string.Empty;
        }
        
        // Label is the saved map name, colored through WrapColorDeco, followed by the day number.
        return string.Format("{0} 第{1}天", ((Map)data.currentMap).ToString().WrapColorDeco("fde17fff"), data.currentDay.ToString());
    }



}
