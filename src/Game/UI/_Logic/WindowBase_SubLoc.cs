/*
 * Window with a RightPanel of sub-location buttons. Init wraps each child of ButtonContainer in a
 * SubLocInfo and wires its click. OpenWindow shows the panel, maps the entries of subLocations
 * onto the buttons in order, and hides the spare buttons. Clicking a button gives it the chosen
 * frame, restores the previous choice and sends OpenSubLocationWindow with its LocationInfo.
 * subLocations must be filled before the window opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WindowBase_SubLoc : WindowBase
{
    protected Transform rightPack;
    public string hintStr;
    
    public Dictionary<WindowType, LocationInfo> subLocations;

    [SerializeField]
    private Sprite[] locationFrameSprites;
    private SubLocInfo[] subLocationBtns;
    private SubLocInfo chosenBtn;

    public override void Init()
    {
        base.Init();
        rightPack = transform.Find("RightPanel");
        Transform buttonContainer = rightPack.Find("ButtonContainer");
        // The button count is fixed from the scene here. ResetBtns refills the buttons from
        // subLocations each time the window opens.
        subLocationBtns = new SubLocInfo[buttonContainer.childCount];
        for (int i = 0; i < buttonContainer.childCount; ++i)
        {
            Button button = buttonContainer.GetChild(i).GetComponent<Button>();
            SubLocInfo info = subLocationBtns[i] = new SubLocInfo(button, 
            button.GetComponent<Image>(),
            button.transform.Find("LocationName").GetComponent<Text>());
            // info is a fresh local on each pass, so every listener gets its own SubLocInfo.
            info.button.onClick.AddListener(()=> OnClickSubLocBtn(info));
        }
    }

    private void OnClickSubLocBtn(SubLocInfo theButton)
    {
        // chosenBtn is null on the first click after ResetBtns, so there is nothing to unmark.
        if (chosenBtn != null)
            chosenBtn.SetSprite(locationFrameSprites[0]);
        chosenBtn = theButton;
        chosenBtn.SetSprite(locationFrameSprites[1]);
        SendEvent("OpenSubLocationWindow", theButton.info);
    }

    protected override void OpenWindow()
    {
        base.OpenWindow();
        SendEvent("OpenLocationWindow", this);
        OpenRightPack();
        ResetBtns();
    }

    private void ResetBtns()
    {
        chosenBtn = null;
        int i = 0;
        // Dictionary enumeration order decides which button shows which location. For example,
        // three entries and five buttons fill buttons 0 to 2 and hide buttons 3 and 4.
        foreach(var info in subLocations.Values)
        {
            AllExtension.SetActive_Check(subLocationBtns[i].button.gameObject, true);
            subLocationBtns[i].SetBtn(info);
            subLocationBtns[i].SetSprite(locationFrameSprites[0]);
            ++i;
        }
        for(int j = i; j < subLocationBtns.Length; ++j)
        {
            AllExtension.SetActive_Check(subLocationBtns[j].button.gameObject, false);
        }
    }

    public override void OnClickFunctionBtn()
    {
        OpenRightPack();
    }

    private void OpenRightPack()
    {
        rightPack.gameObject.SetActive(true);
    }

    public override void OnClickNPCBtn()
    {
        ClosePack();
    }

    private void ClosePack()
    {
        rightPack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pairs a button with its frame image, its name text and the LocationInfo last given to
    /// SetBtn.
    /// </summary>
    private class SubLocInfo
    {
        public Button button;
        public Image frameImg;
        public Text btnName;
        public LocationInfo info;
        public SubLocInfo(Button button, Image frameImg, Text btnName) 
        {
            this.button = button;
            this.frameImg = frameImg;
            this.btnName = btnName;
        }
        public void SetSprite(Sprite sprite)
        {
            frameImg.sprite = sprite;
        }
        public void SetBtn(LocationInfo _info)
        {
            info = _info;
            btnName.text = _info.locationName;
            // Locations whose window type is not in UnlockedButtons stay visible but are greyed
            // and cannot be clicked.
            if(Singleton<GameManager>.Instance.GameData.UnlockedButtons.Contains(info.windowType))
            {
                button.interactable = true;
                btnName.color = Color.white;
            }
            else
            {
                button.interactable = false;
                btnName.color = Color.gray;
            }
        }
    }
}
