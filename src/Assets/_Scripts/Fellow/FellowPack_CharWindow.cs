/*
 * Shows the team's fellows four to a page in a character window, lets the player highlight one to
 * read its skill, and toggles up to two of them as equipped. Init must run once first: it caches
 * the child UI objects, binds one HpPack to each child of FellowContainer and wires the page, slot
 * and equip buttons. InitPanel then shows the window at page 0. ShowAllFellows refills the packs
 * from gd.InTeamFellows whenever the page changes. Equip toggles go through GameData, and the
 * summary text is then rebuilt from gd.EquippedFellows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Sirenix.OdinInspector;

public class FellowPack_CharWindow : MonoBehaviour
{
    /// <summary>
    /// In both arrays index 0 is the normal look; index 1 is the equipped button or the highlighted
    /// frame.
    /// </summary>
    [SerializeField] private Sprite[] inTeamBtnSprites, frameSprite;

    private Button leftButton, rightButton;
    private int currentPage;

    /// <summary>
    /// Any negative value means no slot is highlighted, because the code only ever tests for &gt;=
    /// 0.
    /// </summary>
    private int currentHighLightIndex = -5;
    /// <summary>
    /// Indexed by on-screen slot, not by position in InTeamFellows; a slot's fellow changes with
    /// the page.
    /// </summary>
    private HpPack[] hpPacks = new HpPack[4];

    private GameData gd;
    private Text equipSummary, skillDesText, skillNameText;
    /// <summary>
    /// The page size, used both for paging and in SetTurnPageButtons; slot i on page p shows fellow
    /// p * 4 + i.
    /// </summary>
    private int fellowsPerPage = 4;

    public void Init()
    {
        // Init leaves the window hidden; only InitPanel shows it.
        gameObject.SetActive(false);
        gd = GameManager.Instance.GameData;
        leftButton = transform.Find("Fellows/LeftButton").GetComponent<Button>();
        rightButton = transform.Find("Fellows/RightButton").GetComponent<Button>();

        rightButton.onClick.AddListener(() =>
        {
            TurnPage(true);
        });

        leftButton.onClick.AddListener(() =>
        {
            TurnPage(false);
        });


        Transform t = transform.Find("Fellows/FellowContainer");

        for (int i = 0; i < t.childCount; i++)
        {
            hpPacks[i] = new HpPack();
            Transform trans = t.GetChild(i);
            hpPacks[i].frame = trans.GetComponent<Image>();
            hpPacks[i].charName = trans.Find("Name").GetComponent<Text>();
            hpPacks[i].headProtrait = trans.Find("HP").GetComponent<Image>();
            hpPacks[i].inTeamBtnImg = trans.Find("InTeamBtn").GetComponent<Image>();
            // A per-iteration copy, so each button's lambda keeps its own slot number instead of
            // the loop variable's final value.
            int index = i;

            hpPacks[i].frame.GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    ClickOnHp(index);
                });
            hpPacks[i].inTeamBtnImg.GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    ClickOnEquipBtn(index);
                });
        }

        equipSummary = transform.Find("EquipSummary").GetComponent<Text>();
        equipSummary.text = string.Empty;

        skillDesText = transform.Find("SkillDes").GetComponent<Text>();
        skillNameText = transform.Find("SkillName").GetComponentInChildren<Text>(true);
        skillNameText.text = skillDesText.text = string.Empty;
    }


    public void InitPanel()
    {
        gameObject.SetActive(true);
        currentPage = 0;
        ShowAllFellows();
        UpdateEquipSummary();
        skillNameText.text = skillDesText.text = string.Empty;
    }

    /// <summary>
    /// Clicking the slot that is already highlighted does nothing. Otherwise the old slot gets the
    /// normal frame, the new one the highlight frame, and its skill name and description fade in.
    /// </summary>
    private void ClickOnHp(int index)
    {
        //recepted that index starts at 0
        if (currentHighLightIndex == index)
            return;

        if (currentHighLightIndex >= 0)
            hpPacks[currentHighLightIndex].SetFrameSprite(frameSprite[0]);

        currentHighLightIndex = index;
        hpPacks[currentHighLightIndex].SetFrameSprite(frameSprite[1]);
        ShowSkillDes(hpPacks[currentHighLightIndex].thisFellow.skillName, hpPacks[currentHighLightIndex].thisFellow.skillDes);
    }


    /// <summary>
    /// Decides the toggle from the pack's cached isEquipped flag, which ShowAllFellows set from
    /// gd.EquippedFellows.
    /// </summary>
    private void ClickOnEquipBtn(int index)
    {
        if (hpPacks[index].isEquipped)
        {
            hpPacks[index].inTeamBtnImg.sprite = inTeamBtnSprites[0];
            gd.EquipOrUnequipFellow(hpPacks[index].thisFellow.npcID, false);
            hpPacks[index].isEquipped = false;
        }
        else
        {
            // Equipping is refused once GameData already holds two fellows; the summary flashes
            // red instead and nothing changes.
            if (gd.EquippedFellows.Count >= 2)
            {
                // Kills any unfinished tween on the summary, so a repeated refusal restarts the
                // flash.
                equipSummary.DOKill();
                equipSummary.ColorTune(Color.red, 1);
                return;
            }
            hpPacks[index].inTeamBtnImg.sprite = inTeamBtnSprites[1];
            gd.EquipOrUnequipFellow(hpPacks[index].thisFellow.npcID, true);
            hpPacks[index].isEquipped = true;
        }
        UpdateEquipSummary();
    }


    /// <summary>
    /// Builds the text as a header with the equipped count out of 2, then either the empty marker
    /// or each equipped fellow's name followed by two spaces, looked up by ID in AllFellows.
    /// </summary>
    private void UpdateEquipSummary()
    {
        equipSummary.text = string.Format("当前上阵伙伴({0}/2): ", gd.EquippedFellows.Count);
        if (gd.EquippedFellows.Count == 0)
        {
            equipSummary.text += " 无";
            return;
        }

        foreach (int f in gd.EquippedFellows)
        {
            equipSummary.text += string.Format("{0}  ", DataBaseAccess.AllFellows[f].name);
        }

    }

    /// <summary>
    /// Example: page 1 with 6 fellows fills slots 0 and 1 with fellows 4 and 5 and hides slots 2
    /// and 3.
    /// </summary>
    private void ShowAllFellows()
    {
        for (int i = 0; i < fellowsPerPage; i++)
        {
            int index = currentPage * fellowsPerPage + i;

            int fellowCount = gd.InTeamFellows.Count;

            if (index < fellowCount)
            {
                int fellowID = gd.InTeamFellows[index];
                // The equipped state is reread from GameData on every redraw, so each pack's
                // isEquipped matches it after a page turn.
                bool isInTeamFlag = gd.EquippedFellows.Contains(fellowID);
                hpPacks[i].SetFellow(fellowID, inTeamBtnSprites[isInTeamFlag ? 1 : 0], isInTeamFlag);
                hpPacks[i].SetFrameSprite(frameSprite[0]);
            }
            else
            {
                hpPacks[i].SetNullFellow();
            }
        }
        //should get back to a un highlitn status
        if (currentHighLightIndex >= 0)
            hpPacks[currentHighLightIndex].SetFrameSprite(frameSprite[0]);
        // The slots now hold other fellows, so the selection is dropped and the next click on any
        // slot counts as new.
        currentHighLightIndex = -5;

        // Called with the default empty arguments, this clears the skill texts without a fade.
        ShowSkillDes();

        SetTurnPageButtons();
    }
    private void ShowSkillDes(string name = "", string des = "")
    {
        skillNameText.text = name;
        skillDesText.text = des;
        // Empty name means clear only; a real name fades in in 0.5 s and its description in 1 s.
        if (AllExtension.IsNullOrEmpty(name))
            return;
        skillNameText.Fade(0, 1, 0.5f);
        skillDesText.Fade(0, 1, 1);
    }


    /// <summary>
    /// Left is hidden on page 0. Right shows only when fellows remain past this page: with 8
    /// fellows, page 0 gives 8 &gt; 4 so it shows, and page 1 gives 8 &gt; 8 so it hides.
    /// </summary>
    private void SetTurnPageButtons()
    {
        if (currentPage == 0)
        {
            if (leftButton.gameObject.activeSelf)
                leftButton.gameObject.SetActive(false);
        }
        else
        {
            if (!leftButton.gameObject.activeSelf)
                leftButton.gameObject.SetActive(true);
        }

        if (gd.InTeamFellows.Count > (fellowsPerPage) * (currentPage + 1))
        {
            if (!rightButton.gameObject.activeSelf)
                rightButton.gameObject.SetActive(true);
        }
        else
        {
            if (rightButton.gameObject.activeSelf)
                rightButton.gameObject.SetActive(false);
        }
    }

    private void TurnPage(bool isNextPage)
    {
        // There is no bounds check here; the page stays in range only because SetTurnPageButtons
        // hides the button at each end.
        currentPage += isNextPage ? 1 : -1;
        ShowAllFellows();
        Sound.Instance.PlayEffect("翻页");
    }

    /// <summary>
    /// Holds the UI pieces of one slot, the fellow bound to it, and the equip flag that
    /// ClickOnEquipBtn toggles.
    /// </summary>
    public class HpPack
    {
        public FellowInfo thisFellow;

        public Image frame, headProtrait, inTeamBtnImg;
        public Text charName;

        public bool isEquipped;
        public void SetFellow(int fellowID, Sprite inTeamBtnSprite, bool _isEquipped)
        {
            // If the ID is not in AllFellows, the slot keeps its previous fellow, visibility and
            // flag.
            if (DataBaseAccess.AllFellows.TryGetValue(fellowID, out FellowInfo f))
            {
                this.thisFellow = f;
                frame.gameObject.SetActive(true);
                headProtrait.sprite = SpriteManager.Instance.GetCharChatFig(f.npcID);
                charName.text = f.name;
                inTeamBtnImg.sprite = inTeamBtnSprite;
                isEquipped = _isEquipped;
            }
        }

        public void SetFrameSprite(Sprite frameSprite)
        {
            frame.sprite = frameSprite;
        }

        public void SetNullFellow()
        {
            // Hides the whole slot, frame included, and drops the fellow so the slot reads as
            // empty.
            frame.gameObject.SetActive(false);
            thisFellow = null;
            isEquipped = false;
        }
    }

}
