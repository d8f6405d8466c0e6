/*
 * Runs a two-tab header for the crafting window, with food at index 0 and medicine at index 1.
 * Init wires click and hover handlers on both tab titles. Each click first reports the index to
 * the callback supplied to Init, then moves the highlighted sprite and background from the old tab
 * to the new one. Each sprite array holds the normal image at 0 and the highlighted one at 1, and
 * hovering shows the highlighted image only on a tab that is not chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Tabs_CraftWindow : MonoBehaviour
{
	#region//value
	[SerializeField] private Sprite[] foodSprits;
	[SerializeField] private Sprite[] mediSprits;
	Image foodTitle;
	Image mediTitle;

	Image[] tabBg = new Image[2];
	/// <summary>
	/// A negative value means no tab is chosen, so the first click has nothing to unselect.
	/// </summary>
	int currentChosenIndex = -5;

	Action<int> OnClickTagAct;

	#endregion
	#region//Function
	public void Init(Action<int> _OnClicktagact)
	{
		OnClickTagAct = _OnClicktagact;

		foodTitle = transform.Find("FoodTab/TabTitle").GetComponent<Image>();
		tabBg[0] = transform.Find("FoodTab/HighLightBG").GetComponent<Image>();

		mediTitle = transform.Find("MediTab/TabTitle").GetComponent<Image>();
		tabBg[1] = transform.Find("MediTab/HighLightBG").GetComponent<Image>();

		for (int i = 0; i < 2; i++)
		{
			tabBg[i].enabled = false;
		}

		EventTriggerScriptable foodeEventScript = foodTitle.GetComponent<EventTriggerScriptable>();
		foodeEventScript.SetClickAction(() => { OnclickTab(0); });
		foodeEventScript.SetEnterAction(() => { OnHover(0); });
		foodeEventScript.SetExitAction(() => { OnExit(0); });

		EventTriggerScriptable mediEventScipt = mediTitle.GetComponent<EventTriggerScriptable>();
		mediEventScipt.SetClickAction(() => { OnclickTab(1); });
		mediEventScipt.SetEnterAction(() => { OnHover(1); });
		mediEventScipt.SetExitAction(() => { OnExit(1); });
	}

	public void InitPanel()
	{
		// Clearing the index before OnclickTab(0) makes every reopen reselect the food tab and
		// call the callback, even if food was already chosen.
		currentChosenIndex = -5;
		ResetTabs();

		OnclickTab(0);
	}

	void ResetTabs()
	{
		for (int i = 0; i < 2; i++)
		{
			tabBg[i].enabled = false;
		}

		foodTitle.sprite = foodSprits[0];
		mediTitle.sprite = mediSprits[0];
	}
	public void OnclickTab(int index)
	{
		// The callback runs even when the clicked tab is already the chosen one.
		if (OnClickTagAct != null)
		{
			OnClickTagAct(index);
		}

		if (currentChosenIndex >= 0)
		{
			UnChosenTab(currentChosenIndex);
		}
		currentChosenIndex = index;

		ChosenTab(index);
	}

	void UnChosenTab(int index)
	{
		switch (index)
		{
			case 0:
				foodTitle.sprite = foodSprits[0];
				break;
			case 1:
				mediTitle.sprite = mediSprits[0];
				break;
		}
		tabBg[index].enabled = false;
	}

	void ChosenTab(int index)
	{
		switch (index)
		{
			case 0:
				foodTitle.sprite = foodSprits[1];
				break;
			case 1:
				mediTitle.sprite = mediSprits[1];
				break;
		}

		tabBg[index].enabled = true;
		// Each time a tab is chosen, its highlight fades in from transparent over half a second.
		tabBg[index].Fade(0, 1, 0.5f);
	}

	void OnHover(int index)
	{
		if (currentChosenIndex != index)
		{
			switch (index)
			{
				case 0:
					foodTitle.sprite = foodSprits[1];
					break;
				case 1:
					mediTitle.sprite = mediSprits[1];
					break;
			}
		}
	}

	void OnExit(int index)
	{
		// The chosen tab is skipped, so moving the pointer off it keeps its highlighted sprite.
		if (currentChosenIndex != index)
		{
			switch (index)
			{
				case 0:
					foodTitle.sprite = foodSprits[0];
					break;
				case 1:
					mediTitle.sprite = mediSprits[0];
					break;
			}
		}
	}
	#endregion
}
