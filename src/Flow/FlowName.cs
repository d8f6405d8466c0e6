/// <summary>
/// 每个 StoryFlow 一个, "A_B" 显示为 "A(B)"
/// </summary>
public enum FlowName
{
    NULL = 0,
    风起安永镇,
    测试,
    密林除害_径直进山,
    密林除害_武馆求援,
    汉水行,
    药庐求药,
    市井传闻,
}
