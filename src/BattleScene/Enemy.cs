/*
 * Base battle enemy holding its EnemyInfo, current health and status stacks, with virtual hooks
 * that subclasses override. Every health change goes through ChangeHealth, which clamps health,
 * refreshes the health bar and flags death at 0. Spawn must run first: it resets health, builds
 * stats wired to the poison and blood handlers, and clears enemyControl, which must be assigned
 * afterwards because damage text and effects are placed at its BloodPoint. Death only sets a flag;
 * the battle ends through EndBattle, which the status handlers and EndBattleCheck call.
 */
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class Enemy
{
    public EnemyInfo enemyInfo;

    /// <summary>
    /// Kept between 0 and enemyInfo.health by ChangeHealth.
    /// </summary>
    public int currentHealth;

    public EntityStat stats;

    public bool IsDead
    {
        get => isDead;
        set => isDead = value;
    }

    /// <summary>
    /// Set by EnemyDie and cleared by Spawn.
    /// </summary>
    protected bool isDead;
    public EnemyControl enemyControl;

    public virtual void TurnOverAction() //每回合开始前怪物所做的动作
    {
    }

    protected void ChangeHealth(int changedValue) //修改后的生命值
    {
        // Max 30: at 25, a change of +10 gives 30; at 4, a change of -10 gives 0.
        currentHealth =
            Mathf.Clamp(currentHealth + changedValue, 0, enemyInfo.health); //限定生命值上下限
        Debug.Log($"{enemyInfo.name}当前生命值:{currentHealth.ToString()}\n改变数值{changedValue.ToString()}" +
                  $"\n最大生命值{enemyInfo.health.ToString()}");
        EventManager.Instance.OnSendEvent("ChangeHealthBar",
            new HealthBarChangeArgs()
            {
                isPlayer = false,
                currentHealth = currentHealth,
                maxHealth = enemyInfo.health
            }
        );

        // Checked on the clamped value, so any hit reaching 0 flags death.
        if (currentHealth <= 0)
        {
            EnemyDie();
        }
    }

    /// <summary>
    /// Base does nothing; subclasses use the int as they need, and Enemy_Spider heals a fifth of
    /// it.
    /// </summary>
    public virtual void OnAttackBonous(int dmg)
    {
    }

    protected void EnemyDealDamage(int value)
    {
        //对玩家造成值为value的伤害
        var gameData = Singleton<GameManager>.Instance.GameData;
        // Lowers GameData health, refreshes the player's health bar, then checks for 0.
        gameData.ChangeHealth(-value);
        EventManager.Instance.OnSendEvent("ChangeHealthBar",
            new HealthBarChangeArgs()
            {
                isPlayer = true,
                currentHealth = gameData.Health,
                maxHealth = gameData.MaxHealth
            }
        );
        if (gameData.Health <= 0)
        {
            // Sends false when the player reaches 0, while the enemy-death path sends true.
            EventManager.Instance.OnSendEvent("EndBattle", false);
        }
    }

    public void EnemyGetState(StatType stat, int stack) //改变实体的状态
    {
        stats.AddStat(stat, stack);
        StatUI.OnUpdateStat(stats, false);
    }

    private void EnemyDie() //怪物死亡
    {
        Debug.Log("怪物死亡");
        isDead = true;
    }

    /// <summary>
    /// Zero damage skips the health change but still shows the number and blood effect; the battle
    /// is not ended here, so callers check IsDead or call EndBattleCheck.
    /// </summary>
    public virtual void TakeDamage(int value)
    {
        if (value != 0)
        {
            ChangeHealth(-value);
        }

        EventManager.Instance.OnSendEvent("ShowDmgText",
            new DmgTextArgs(Color.red, value.ToString(),
                enemyControl.BloodPoint.position, FacingDir.Right));
        EventManager.Instance.OnSendEvent("ShowVfx",
            new vfxArgs(enemyControl.BloodPoint.position, VFXName.Blood));
    }

    /// <summary>
    /// Called through EntityStat.TakePoisonDmgAct; each stack removes one health.
    /// </summary>
    private void TakePoisonDamage(int value)
    {
        if (value != 0)
        {
            EventManager.Instance.OnSendEvent("ShowOnScreenHint",
                new OnScreenBuffHintArgs(SpriteManager.Instance.statImages[(int)StatType.Poisoned], enemyControl.BloodPoint.position));
            ChangeHealth(-value);
        }

        // Checked even when value is 0, so an enemy that is already dead still ends the battle
        // during the tick.
        if (isDead)
        {
            EndBattle();
        }
    }

    /// <summary>
    /// Called through EntityStat.TakeBloodDmgAct; value is a percentage of maximum health.
    /// </summary>
    private void TakeBloodDamage(float value)
    {
        if (value>0)
        {
            EventManager.Instance.OnSendEvent("ShowOnScreenHint",
                new OnScreenBuffHintArgs(SpriteManager.Instance.statImages[(int)StatType.Blood], enemyControl.BloodPoint.position));
            // Max 40 with 3 stacks: 40 * 3 / 100 = 1.2, truncated to 1.
            ChangeHealth(-(int)(enemyInfo.health * value / 100));
        }

        if (isDead)
        {
            EndBattle();
        }
    }

    /// <summary>
    /// Virtual so subclasses can add starting statuses after calling base, as Enemy_Monkey does.
    /// </summary>
    public virtual void Spawn()
    {
        currentHealth = enemyInfo.health;
        stats = new EntityStat()
        {
            TakePoisonDmgAct = TakePoisonDamage,
            TakeBloodDmgAct = TakeBloodDamage,
        };
        isDead = false;
        // The caller must assign enemyControl after Spawn, before any damage is shown.
        enemyControl = null;
    }

    protected void EndBattle()
    {
        EventManager.Instance.OnSendEvent("EndBattle", true);
    }

    /// <summary>
    /// Lets outside code end the battle after damage it applied, since TakeDamage never does.
    /// </summary>
    public  void EndBattleCheck()
    {
        if (isDead)
        {
            EndBattle();
        }
    }
}
