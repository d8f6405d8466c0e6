/*
 * Builds the mission window's list of story titles: either the single current main story, or every
 * side story that has reached a node flagged for the mission list. Title items are pooled. Hiding
 * marks an item free, and GetAvailableTitleItem reuses the first inactive item or instantiates a
 * new one whose click handler is bound to its list index. Each item keeps the story and current
 * segment it shows; clicking it passes that record to the callback from Init and moves the
 * selected frame sprite onto it. Init must run before InitPanel, since the list code reads
 * GameData through the reference Init stores.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class TitleList_MissionWindow : MonoBehaviour
{
	#region//value
	[SerializeField] GameObject titleItemPrefab;
	[SerializeField] Sprite[] titleFrameSprite;

	Action<StoryStepInfo_Mission> OnClickTitleAct;

	/// <summary>
	/// Index into titleItemlist of the selected title; a negative value means none is selected.
	/// </summary>
	int chosenTitle;
	GameData gd;

	List<TitleStruct> titleItemlist = new List<TitleStruct>();

	private class TitleStruct
	{
		Image frameImg;
		Text titleText;
		/// <summary>
		/// Show overwrites this object in place, so a pooled item hands the click callback the same
		/// record object each time.
		/// </summary>
		public StoryStepInfo_Mission storyStep = new StoryStepInfo_Mission();

		public TitleStruct(Image frameImg, Text titleText)
		{
			this.frameImg = frameImg;
			this.titleText = titleText;
		}
		public void Hide()
		{
			frameImg.gameObject.SetActive(false);
		}

		public void SetSprite(Sprite _sprite)
		{
			frameImg.sprite = _sprite;
		}

		public void Show(string name, int segIndex, StoryFlow _story)
		{
			frameImg.gameObject.SetActive_Check(true);
			storyStep.story = _story;
			storyStep.currentSeg = segIndex;
			frameImg.Fade(0, 1, 0.5f);
			titleText.Fade(0, 1, 0.5f);
			titleText.text = name;
		}

		public bool IsActive()
		{
			return frameImg.gameObject.activeSelf;
		}
	}
	#endregion
	#region//Function
	public void Init(Action<StoryStepInfo_Mission> _OnClickTitleAct)
	{
		OnClickTitleAct = _OnClickTitleAct;
		gd = Singleton<GameManager>.Instance.GameData;
	}
	public void InitPanel(bool _isMain = true)
	{
		chosenTitle = -5;
		HideAllTitles();
		bool hasMission = false;
		if (_isMain)
		{
			ShowMainList(ref hasMission);
		}
		else
		{
			ShowSideList(ref hasMission);
		}

		// The first title is selected only when at least one was shown. Because HideAllTitles
		// frees every item and reuse takes the first inactive one, the first title shown sits at
		// index 0.
		if (hasMission)
		{
			OnClickTitle(0);
		}
	}

	void HideAllTitles()
	{
		foreach (var item in titleItemlist)
		{
			item.Hide();
			item.SetSprite(titleFrameSprite[0]);
		}
	}
	void ShowMainList(ref bool hasMission)
	{
		if (gd.MainPlotProgress.flowName == FlowName.NULL)
		{
			return;
		}
		var story = StoryFlowSystem.Instance.AllMainStories[gd.MainPlotProgress.flowName];
		string name = story.flowName.ToString();
		// A name such as A_B is displayed as A(B); parts after the second are dropped.
		var words = name.Split('_');
		if (words.Length > 1)
		{
			name = string.Format("{0}({1})", words[0], words[1]);
		}

		GetAvailableTitleItem().Show(name, gd.MainPlotProgress.currentSeg, story);
		hasMission = true;
	}

	void ShowSideList(ref bool hasMission)
	{
		if (gd.SidePlotProgress.Count <= 0)
		{
			return;
		}
		hasMission = false;
		for (int i = 0; i < gd.SidePlotProgress.Count; i++)
		{
			var flowProcess = gd.SidePlotProgress[i];

			var story = StoryFlowSystem.Instance.AllSideStories[flowProcess.flowName];
			if (!IsStoryAvailableToShow(story, flowProcess.currentSeg))
			{
				continue;
			}

			string name = story.flowName.ToString();
			var words = name.Split('_');
			if (words.Length > 1)
			{
				name = string.Format("{0}({1})", words[0], words[1]);
			}
			GetAvailableTitleItem().Show(name, flowProcess.currentSeg, story);
			hasMission = true;
		}
	}

	bool IsStoryAvailableToShow(StoryFlow story,int currentSeg)
    {
		// A side story is listed when any node from the start up to and including its current
		// segment has a baseInfo flagged to show; for example, at segment 2, nodes 0, 1 and 2 are
		// checked.
		for (int i = 0; i <= currentSeg; i++)
		{
			if (story.nodes[i].baseInfo!=null && story.nodes[i].baseInfo.isNeedShowOnMissionList)
			{
				return true;
			}
		}
		return false;
    }


	TitleStruct GetAvailableTitleItem()
	{
		//check available idnex
		for (int i = 0; i < titleItemlist.Count; i++)
		{
			if (titleItemlist[i].IsActive())
			{
				continue;
			}
			return titleItemlist[i];
		}

		//all item are using
		GameObject itemObj = Instantiate(titleItemPrefab, transform);
		// The index is taken before Add, so the listener keeps this item's position in the list.
		int index = titleItemlist.Count;
		itemObj.GetComponent<Button>().onClick.AddListener(() => { OnClickTitle(index); });
		TitleStruct item = new TitleStruct(itemObj.GetComponent<Image>(), itemObj.GetComponentInChildren<Text>(true));
		titleItemlist.Add(item);
		return item;
	}



	void OnClickTitle(int index)
	{
		OnClickTitleAct(titleItemlist[index].storyStep);
		// Clicking the already selected title sends its record again, and only the selected sprite
		// is set again.
		if (index != chosenTitle)
		{
			if (chosenTitle >= 0)
			{
				titleItemlist[chosenTitle].SetSprite(titleFrameSprite[0]);
			}
		}
		chosenTitle = index;
		titleItemlist[chosenTitle].SetSprite(titleFrameSprite[1]);
	}
	#endregion
}
public class StoryStepInfo_Mission
{
	public StoryFlow story;
	public int currentSeg;
}
