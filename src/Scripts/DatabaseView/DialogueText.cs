[System.Serializable]
public class DialogueText
{
    /// <summary>
    /// CharName 的值, 小于0为旁白
    /// </summary>
    public int HeroID;
    public string TalkText;
}
