/*
 * Base for item-use effects keyed by ItemID, where Excute logs the item and subclasses apply the
 * effect. Medi17 adds 45 health only when health is at most 30% of max, then refreshes the health
 * displays.
 */
using UnityEngine;

/// <summary>
/// 物品使用技能的父类 定义物品使用接口
/// </summary>
public abstract class SupplySkill
{

	public virtual string ItemID { get { return string.Empty; } }

	public virtual void Excute(bool isInBattle)
	{
		Debug.Log(string.Format("执行物品效果： {0}", this));
	}
}

public class SupplySkill_Medi17 : SupplySkill
{
	public override string ItemID => "Medi17";

	//防寒保暖 身体回 所有人 战斗没有所有人  身体回血没有战斗
	public override void Excute(bool isInBattle)
	{
		base.Excute(isInBattle);

		GameData gd = Singleton<GameManager>.Instance.GameData;
		// With MaxHealth 200 the threshold is 60: health 60 gains 45, health 61 gains nothing.
		if (gd.Health <= gd.MaxHealth * 0.3f)
		{
			gd.ChangeHealth(45);
		}
        Debug.Log(gd.Health);
		// OnUpdateHealth goes out only outside battle; ChangeHealthBar is sent every time, even
		// when no health was added.
		if(!isInBattle)
            EventManager.Instance.OnSendEvent("OnUpdateHealth");

        EventManager.Instance.OnSendEvent("ChangeHealthBar", 
			new HealthBarChangeArgs() 
			{
				
				isPlayer = true, 
				currentHealth = gd.Health, 
				maxHealth = gd.MaxHealth
			});
	}
}
