/*
 * Runs a travel window with five destination buttons filled from the unlocked maps. Opening marks
 * the current map as chosen and disables the set-out button. Picking another destination moves the
 * chosen frame and enables set-out only if it differs from the current map. Setting out costs 20
 * money and finds the scene whose StaticData.MapOfScene entry is the chosen map. Behind a black
 * screen it then either plays a transition plot and its illustration, or advances the day and
 * loads the scene at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class YiZhanWindow : WindowBase_RightPackLoction
{
    #region//Value

    /// <summary>
    /// Gives each map its button image; Map.null_Default supplies the image for unused slots.
    /// </summary>
    [SerializeField] private Dictionary<Map, Sprite> mapSprite;

    //button pack
    private Button setoutBtn;

    // destinations
    int destinationsAmount = 5;
    int neededMoney = 20;
    DestinationBtnInfo[] destinations;
    /// <summary>
    /// Frame sprites: 0 is normal, 1 is chosen and 2 is an unused slot.
    /// </summary>
    [SerializeField] private Sprite[] frameSprite;
    DestinationBtnInfo currentChosenBtn;
    
    GameData gameDate;

    //Func method
    private class DestinationBtnInfo
    {
        public Map des;
        public Button desBtn;
        Image frameImg;
        Image btnImg;

        public DestinationBtnInfo(Button desBtn, Image frameImg, Image btnImg)
        {
            this.desBtn = desBtn;
            this.frameImg = frameImg;
            this.btnImg = btnImg;
        }

        public void SetDes(Map desMap, Sprite btnSprite)
        {
            btnImg.sprite = btnSprite;
            des = desMap;
            // Only a slot set to null_Default is made unclickable.
            desBtn.interactable = desMap != Map.null_Default;
        }

        public void SetSprite(Sprite sprite)
        {
            frameImg.sprite = sprite;
        }
    }

    public override bool IsNPCChatable
    {
        get
        {
            return false;
        }
    }
    #endregion

    #region//Mono function

    public override void Init()
    {
        base.Init();
        gameDate = Singleton<GameManager>.Instance.GameData;

        // destinations
        destinations = new DestinationBtnInfo[destinationsAmount];
        Transform destinationContainer = rightPack.Find("ButtonContainer");
        for (int i = 0; i < destinationsAmount; i++)
        {
            Button desBtn = destinationContainer.GetChild(i).GetComponent<Button>();
            DestinationBtnInfo des = destinations[i] = new DestinationBtnInfo(desBtn, desBtn.GetComponent<Image>(), desBtn.transform.Find("LocImg").GetComponent<Image>());
            desBtn.onClick.AddListener(() => OnClickDesBtn(des));
        }

        setoutBtn = rightPack.transform.Find("SetOutBtn").GetComponent<Button>();
        setoutBtn.onClick.AddListener(SetOut);

    }
    #endregion

    #region//Function

    private void OnClickDesBtn(DestinationBtnInfo clickedInfo)
    {
        // Clicking the already chosen destination again is ignored.
        if (currentChosenBtn == clickedInfo)
        {
            return;
        }

        if (currentChosenBtn != null)
        {
            currentChosenBtn.SetSprite(frameSprite[0]);
        }
        currentChosenBtn = clickedInfo;
        clickedInfo.SetSprite(frameSprite[1]);
        CheckAndSettingSetOutBtn();
    }

    void SetOut()
    {
        if (NotEnoughMoney())
        {
            WarningMsgManager.Instance.ShowMsg("金钱不足", WarningColor.Red);
            return;
        }
        gameDate.ChangeMoney(-neededMoney);
        
        SceneControl.SceneName sceneName = SceneControl.SceneName.Null;
        // Takes the first scene key whose map equals the chosen destination; with no match the
        // name stays Null and travel stops with an error log.
        foreach (var pair in StaticData.MapOfScene)
        {
            if (pair.Value != currentChosenBtn.des)
            {
                continue;
            }
            sceneName = pair.Key;
            break;
        }

        if (sceneName == SceneControl.SceneName.Null)
        {
            Debug.LogError("cannot find scene");
            return;
        }

		BlackScreenCtrl.Instance.ShowBlackScreen_NoText(0.5f, () =>
		{
			// When TryActivatePlots returns true, the illustration is shown and the day advance
			// and scene load are left to the callback passed in, after its fade. Otherwise both
			// happen immediately below.
			if (StoryFlowSystem.Instance.TryActivatePlots(-5, WindowType.过场, false, () =>
			{
				BlackScreenCtrl.Instance.FadeIllution(1.5f, () =>
				{
					Singleton<GameManager>.Instance.GameData.CurrentDay++;
					Singleton<GameManager>.Instance.LoadScene(sceneName, -5);
				});
			}))
			{
				BlackScreenCtrl.Instance.ShowBlackScreenWithImg(
					Singleton<GameManager>.Instance.GetSpriteFromResource(ResourceType.Illustration, "安永镇过场")
					, 1, null);
				return;
			}

			Singleton<GameManager>.Instance.GameData.CurrentDay++;
			Singleton<GameManager>.Instance.LoadScene(sceneName, -5);
		});
	}

    void CheckAndSettingSetOutBtn()
    {
        // Set-out is enabled only when the chosen destination is not the map the player is on.
        setoutBtn.interactable = currentChosenBtn.des != gameDate.CurrentMap;
    }

    bool NotEnoughMoney()
    {
        return gameDate.Money < neededMoney;
    }
    protected override void OpenWindow()
    {
        base.OpenWindow();
        ResetDestionations();
        setoutBtn.interactable = false;
    }

    void ResetDestionations()
    {
        // Slot i shows the i-th unlocked map. The slot matching CurrentMap gets the chosen frame
        // and becomes currentChosenBtn, so the window opens with the current location selected and
        // set-out disabled.
        List<Map> availableMap = gameDate.UnlockedMap;
        for (int i = 0; i < availableMap.Count; i++)
        {
            destinations[i].SetDes(availableMap[i], mapSprite[availableMap[i]]);
            destinations[i].SetSprite(frameSprite[0]);
            if (destinations[i].des == gameDate.CurrentMap)
            {
                destinations[i].SetSprite(frameSprite[1]);
                currentChosenBtn = destinations[i];
            }
        }

        // Slots left over, up to five, are set to null_Default, which disables them, and given the
        // unused-slot frame.
        for (int i = availableMap.Count; i < destinationsAmount; i++)
        {
            destinations[i].SetDes(Map.null_Default, mapSprite[Map.null_Default]);
            destinations[i].SetSprite(frameSprite[2]);
        }
    }
    #endregion
}
