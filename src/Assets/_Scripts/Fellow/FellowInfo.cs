using System;

[Serializable]
public class FellowInfo
{
    public int npcID;
    public string name;
    public string skillName;
    public string skillDes;
    /// <summary>
    /// FellowSkillBase 子类名, 空则没有技能逻辑
    /// </summary>
    public string skillClass;
}
