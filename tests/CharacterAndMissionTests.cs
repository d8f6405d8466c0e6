using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The character window (base info, mijis, fellows) and the mission window, opened from their map buttons.
public class CharacterAndMissionTests : TownTest
{
    const string C = W + "Character/", M = W + "Mission/";

    // The texts of the shown children of a list.
    static string[] Shown(string path)
    {
        Transform list = Find<Transform>(path);
        return Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponentInChildren<Text>(true).text).ToArray();
    }

    [Fact]
    public void TheCharacterWindowShowsTheBaseInfoAndEquipsALearnedMiji()
    {
        NewGameInTown();
        foreach (string id in new[] { "Miji2", "Miji3" }) { Data.GetItem(id); Data.LearnMiji(id); }
        Open(WindowType.人物);

        Assert.Equal("江湖闯荡 第 <color=#ff0000ff>1</color> 天", Text(C + "RightPack/BasePack/BaseInfo/BaseDay"));
        Assert.Equal("目前身上的盘缠 <color=#ff0000ff>" + Data.Money + "</color> 两", Text(C + "RightPack/BasePack/BaseInfo/BaseMoney"));
        Assert.StartsWith("生命 100/100", Text(C + "LeftPack/Attrs"));
        Click(C + "LeftPack/SkillSlots/Slot0");
        Assert.Equal(new[] { "Miji3" }, Data.EquippedMiji);
        Assert.Equal(DataBaseAccess.AllMiji["Miji3"].Name, Text(C + "LeftPack/SkillSlots/Slot0/Text"));

        Click(C + "LeftPack/Tags/Tag1");
        Assert.False(Find<Transform>(C + "RightPack/BasePack").gameObject.activeSelf);
        string[] names = { DataBaseAccess.AllMiji["Miji2"].Name, DataBaseAccess.AllMiji["Miji3"].Name };
        Assert.Equal(names, Shown(C + "RightPack/SkillPack/SkillList"));
        Click(Find<Transform>(C + "RightPack/SkillPack/SkillList").GetChild(0).GetComponent<Button>());
        Assert.Equal(new[] { "Miji3", "Miji2" }, Data.EquippedMiji);
        Assert.Equal(names[0], Text(C + "RightPack/SkillPack/SkillName"));
        Assert.Equal(names[0], Text(C + "LeftPack/SkillSlots/Slot1/Text"));
        AssertNoExceptions();
    }

    [Fact]
    public void TwoFellowsAtMostGoIntoTheTeamFromPagesOfFour()
    {
        NewGameInTown();
        int[] ids = DataBaseAccess.AllFellows.Keys.Take(5).ToArray();
        foreach (int id in ids) Data.FellowJoinOrQuitTeam(id, true);
        Open(WindowType.人物);
        Click(C + "LeftPack/Tags/Tag2");
        string f = C + "RightPack/FellowPack/Fellows/FellowContainer/F";

        string[] names = ids.Select(i => DataBaseAccess.AllFellows[i].name).ToArray();
        Assert.Equal(names.Take(4), Shown(C + "RightPack/FellowPack/Fellows/FellowContainer"));
        Click(f + "0");
        Assert.Equal(DataBaseAccess.AllFellows[ids[0]].skillName, Text(C + "RightPack/FellowPack/SkillName"));
        for (int i = 0; i < 3; i++) Click(f + i + "/InTeamBtn");
        Assert.Equal(ids.Take(2), Data.EquippedFellows);
        Assert.Equal("当前上阵伙伴(2/2): " + names[0] + "  " + names[1] + "  ", Text(C + "RightPack/FellowPack/EquipSummary"));
        Click(f + "0/InTeamBtn");
        Click(f + "2/InTeamBtn");
        Assert.Equal(new[] { ids[1], ids[2] }, Data.EquippedFellows);
        Click(C + "RightPack/FellowPack/Fellows/RightButton");
        Assert.Equal(new[] { names[4] }, Shown(C + "RightPack/FellowPack/Fellows/FellowContainer"));
        Assert.True(Find<Transform>(C + "RightPack/FellowPack/Fellows/LeftButton").gameObject.activeSelf);
        AssertNoExceptions();
    }

    [Fact]
    public void TheMissionWindowShowsTheMainAndSideFlowsAndTheirSteps()
    {
        NewGameInTown();
        Data.SidePlotProgress.Add(new FlowProgress(FlowName.药庐求药, 1, 1));
        Data.SidePlotProgress.Add(new FlowProgress(FlowName.市井传闻, 1, 1));
        Open(WindowType.任务);

        Assert.Equal(new[] { "风起安永镇" }, Shown(M + "TitleList"));
        Assert.Equal(new[] { "初到安永镇", "去八方酒馆会会那位刀客" }, Shown(M + "StepPart/StepList"));
        Click(M + "Tags/Side");
        Assert.Equal(new[] { "药庐求药", "市井传闻" }, Shown(M + "TitleList"));
        Assert.Equal(new[] { "孙郎中有事相托", "采两株甘草交给药庐的花湘婉" }, Shown(M + "StepPart/StepList"));
        Transform titles = Find<Transform>(M + "TitleList");
        Click(titles.GetChild(1).GetComponent<Button>());
        Assert.Equal(new[] { "集市上的传闻", "第四天后去驿站打听消息" }, Shown(M + "StepPart/StepList"));

        Click(M + "Tags/Main");
        Click(M + "Tags/Side");
        Assert.NotEqual(titles.GetChild(0).GetComponent<Image>().sprite, titles.GetChild(1).GetComponent<Image>().sprite);
        AssertNoExceptions();
    }
}
