/*
 * Closing prompt of a dialogue and its list of choice texts.
 */
using System.Collections.Generic;

[System.Serializable]
public class EndText
{
    /// <summary>
    /// 为空则没有选项
    /// </summary>
    public string ChooseText;
    public List<string> Choose;
}
