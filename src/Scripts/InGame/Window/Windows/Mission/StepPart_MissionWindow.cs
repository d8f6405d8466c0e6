/*
 * Shows the hint texts of a story's nodes up to its current segment, reusing Text items made from
 * stepItemPrefab under StepList. Init must run first to find StepList; InitPanel and ClearStep
 * only hide the items, which stay pooled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StepPart_MissionWindow : MonoBehaviour
{
	#region//value
	[SerializeField] GameObject stepItemPrefab;

	Transform stepList;
	List<Text> stepItemList = new List<Text>();
	#endregion
	#region//Function
	public void Init()
	{
		stepList = transform.Find("StepList");
	}

	public void InitPanel()
	{
		ClearStep();
	}

	public void ClearStep()
	{
		foreach (var item in stepItemList)
		{
			item.gameObject.SetActive(false);
		}
	}

	public void ShowSteps(StoryStepInfo_Mission stepInfo)
	{
		var nodes = stepInfo.story.nodes;
		int index = 0;
		// Visits nodes 0 through currentSeg inclusive, capped at nodes.Count; a node without
		// baseInfo or without isNeedShowOnMissionList is skipped and takes no item. Items past the
		// ones used here keep their old state, so ClearStep must run first when the list may
		// shrink.
		for (int i = 0; i <= stepInfo.currentSeg && i < nodes.Count; i++)
		{
			if (nodes[i].baseInfo == null || !nodes[i].baseInfo.isNeedShowOnMissionList)
			{
				continue;
			}

			Text step = GetStepItem(index++);
			step.gameObject.SetActive(true);
			step.text = nodes[i].baseInfo.hintInfo;
			step.Fade(0, 1, 0.5f);
		}
	}

	Text GetStepItem(int index)
	{
		if (index < stepItemList.Count)
		{
			return stepItemList[index];
		}

		Text item = Instantiate(stepItemPrefab, stepList).GetComponent<Text>();
		stepItemList.Add(item);
		return item;
	}
	#endregion
}
