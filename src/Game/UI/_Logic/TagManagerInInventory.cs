/*
 * Turns every child Button, inactive ones included, into an indexed tab. Clicks report the tab
 * index through OnChoosetheTag, ChangeTagSprite marks one tab as chosen or not, and InitPanel
 * resets all tabs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TagManagerInInventory : MonoBehaviour
{ 
   private Button[] tagButtons;
   
   public Action<int, bool> OnChoosetheTag;

   public Sprite[] tagSprites;
   
   public void Init()
   {
      tagButtons = GetComponentsInChildren<Button>(true);

      for (int i = 0; i < tagButtons.Length; i++)
      {
         // Copying i gives each listener its own index. Capturing the loop variable directly would
         // make every button report the final value.
         int index = i;
         tagButtons[i].onClick.AddListener(delegate
         {
            ChooseTheTag(index);
         });
      }
   }

   public void InitPanel()
   {
      foreach (var button in tagButtons)
      {
         button.GetComponent<Image>().sprite = tagSprites[0];
      }
   }

   private void ChooseTheTag(int index, bool isNeedSound = true)
   {
      OnChoosetheTag?.Invoke(index, isNeedSound);
   }

   public void ChangeTagSprite(int index, bool isChosen)
   {
      tagButtons[index].GetComponent<Image>().sprite = isChosen? tagSprites[1] : tagSprites[0];
   }
}
