/*
 * Fellow skills share one entry point: ExcuteSkill acts on the current enemy, and SkillCD gives a
 * cooldown that defaults to 2. Damage skills call TakeDamage, may raise stat events through
 * EventManager, and call EndBattleCheck after their damage so the check sees the result. The
 * healing skill touches only the player's GameData, health bar and floating text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FellowSkillBase
{
    public virtual void ExcuteSkill(Enemy enemy, SharedInfoInBattle sharedInfo)
    {
    }

    public virtual int SkillCD => 2;
}

//only declarate skills which have logic
public class GuSkill : FellowSkillBase
{
    private int dmg = 15;
    public override void ExcuteSkill(Enemy enemy, SharedInfoInBattle sharedInfo)
    {
        enemy.TakeDamage(dmg);
        EventManager.Instance.OnSendEvent(EventCode.EnemyGettingStat, new StatArgs(StatType.Blood, 4));
        EventManager.Instance.OnSendEvent(EventCode.EnemyGettingStat, new StatArgs(StatType.Weak, 4));
        enemy.EndBattleCheck();
    }

    public override int SkillCD => 4;  
}

public class HaiSkill : FellowSkillBase
{
    private float maxHealthRatio = .2f;
    public override void ExcuteSkill(Enemy enemy, SharedInfoInBattle sharedInfo)
    {
        // Damage is a fifth of enemyInfo.health, truncated: 47 gives 9.
        enemy.TakeDamage((int)(enemy.enemyInfo.health * maxHealthRatio));

        enemy.EndBattleCheck();
    }
    public override int SkillCD => 4;
}

public class HuaDianZiSkill : FellowSkillBase
{
    private int dmg = 10;
    public override void ExcuteSkill(Enemy enemy, SharedInfoInBattle sharedInfo)
    {
        enemy.TakeDamage(dmg);
        EventManager.Instance.OnSendEvent(EventCode.EnemyGettingStat, new StatArgs(StatType.Poisoned, 2));
        enemy.EndBattleCheck();
    }
    public override int SkillCD => 2;
}
//Skill 回血 + 10%
public class HuaXiangWanSkill : FellowSkillBase
{
    private float percentage = .1f;
    public override void ExcuteSkill(Enemy enemy, SharedInfoInBattle sharedInfo)
    {
        GameData data = GameManager.Instance.GameData;
  
        // Heals a tenth of MaxHealth, truncated (85 gives 8), then sends the new values to the
        // health bar and shows the amount as green text at the player's blood point.
        var value = (int)(data.MaxHealth * percentage);
        data.ChangeHealth(value);
        EventManager.Instance.OnSendEvent(EventCode.ChangeHealthBar,
            new HealthBarChangeArgs
            {
                isPlayer = true,
                currentHealth = data.Health,
                maxHealth = data.MaxHealth
            });

        EventManager.Instance.OnSendEvent(EventCode.ShowDmgText, new DmgTextArgs(Color.green, value.ToString(), sharedInfo.playerBloodPointTrans.position, FacingDir.Null));

    }
    public override int SkillCD => 2;
}
//Skill  随机1~10内
public class LianChengSkill : FellowSkillBase
{  
    int minNum = 1;
    int maxNum = 10;
    int boostNum = 2;
    int count = 5;
    public override void ExcuteSkill(Enemy enemy, SharedInfoInBattle sharedInfo)
    {
        // Runs through AnimationBase because this class is not a MonoBehaviour and cannot start
        // coroutines itself.
        AnimationBase.Instance.StartExternalCoroutine(DmgCo(enemy));
    }
    private IEnumerator DmgCo(Enemy enemy)
    {
        for (int i = 0; i < count; i++)
        {
            // Range's integer maximum is exclusive, hence maxNum + 1 for a roll of 1 to 10. Blood
            // is checked on each hit, so five hits total 5 to 50, or 15 to 60 with Blood;
            // EndBattleCheck runs only after the last hit, about 1.2 seconds in.
            int insDmg = UnityEngine.Random.Range(minNum, maxNum + 1);
            if (enemy.stats.stats.ContainsKey(StatType.Blood))
                insDmg += boostNum;
            enemy.TakeDamage(insDmg);
            yield return new WaitForSeconds(.24f);
        }
        enemy.EndBattleCheck();
    }
    public override int SkillCD => 5;
}
//Skill 伤害 = 1+2+3...+n  （n是毒层数）
public class WenSkill : FellowSkillBase
{
    public override void ExcuteSkill(Enemy enemy, SharedInfoInBattle sharedInfo)
    {
        // With no poison the skill does nothing, including no EndBattleCheck.
        if (enemy.stats.stats.TryGetValue(StatType.Poisoned, out int poisonStacks))
        {
            enemy.TakeDamage(CalculatePoisonBurstDmg(poisonStacks));
            EventManager.Instance.OnSendEvent(EventCode.EnemyRemoveStat, StatType.Poisoned);
            enemy.EndBattleCheck();
        }
    }
    /// <summary>
    /// Burst how many stack.
    /// </summary>
    private int CalculatePoisonBurstDmg(int stack)
    {
        // Sums 0 + 1 + ... + stack: 4 stacks give 10 damage.
        int addi = 0;
        for (int i = 0; i <= stack; i++)
        {
            addi += i;
        }
        return addi;
    }

    public override int SkillCD => 6;
}
