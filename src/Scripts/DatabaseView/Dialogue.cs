using System.Collections.Generic;

[System.Serializable]
public class Dialogue
{
    /// <summary>
    /// 与 TalkID 同名
    /// </summary>
    public string talkName;
    public List<DialogueText> dialogueText;
    public EndText endText;
}
