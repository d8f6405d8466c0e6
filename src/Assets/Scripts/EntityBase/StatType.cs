/// <summary>
/// 状态 序号对应 Const.allStatsName 和 SpriteManager.statImages
/// </summary>
public enum StatType
{
    Weak = 0,       //虚弱
    Strong = 1,     //强壮
    Filled = 2,     //饱腹
    Couraged = 3,   //振奋
    Energetic = 4,  //充盈
    Poisoned = 5,   //中毒
    Shield = 6,     //气盾
    Crit = 7,       //破势
    Dodge = 8,      //云体
    Defense = 9,    //护体
    Blood = 10,     //流血
}
