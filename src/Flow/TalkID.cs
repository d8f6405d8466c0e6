/// <summary>
/// 剧情对话, 名字即 PlotTalk.json 中的 talkName
/// </summary>
public enum TalkID
{
    NULL = 0,
    初到安永镇,
    酒馆结识,
    顾三刀闲谈,
    里正求助,
    备足干粮,
    里正催促,
    进山抉择,
    武馆求援,
    除害归来,
    启程汉水,
    汉水渡江,
    郎中托付,
    献药,
    药庐闲谈,
    市井传闻,
    驿站打听,
    测试对话,
}
