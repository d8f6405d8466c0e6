/*
 * Computes one attack's DmgStruct from an attack value, the two sides' stat dictionaries and a
 * defence value, using Random.Range for the crit and dodge rolls.
 */
using UnityEngine;

/// <summary>
/// 战斗数值计算
/// </summary>
public static class FunctionScript
{
    private const float defenseRatio = 0.7f;

    private const float critRatio = 1.5f;

    /// <summary>
    /// 攻击力经强壮/虚弱、护体、会心修正后减去防御值。闪避或气盾时伤害仍保留，由调用方判定不生效
    /// </summary>
    public static DmgStruct DealtDmg(int atkValue, EntityStat attacker, EntityStat defender, int defValue)
    {
        DmgStruct dmgStruct = new DmgStruct();
        float dmg = atkValue;
        if (attacker.stats.TryGetValue(StatType.Strong, out int strong))
            dmg += strong;
        if (attacker.stats.TryGetValue(StatType.Weak, out int weak))
            dmg -= weak;
        if (defender.stats.ContainsKey(StatType.Defense))
            dmg *= defenseRatio;
        // Random.Range(0, 100) returns 0 to 99, so Crit acts as a percent: 30 succeeds on 30 of
        // 100 values, 100 or more always succeeds.
        if (attacker.stats.TryGetValue(StatType.Crit, out int crit) && Random.Range(0, 100) < crit)
        {
            dmgStruct.isCrit = true;
            dmg *= critRatio;
        }
        // Example: atk 10, Strong 2, defender has Defense, defValue 3: 12 × 0.7 = 8.4, minus 3 is
        // 5.4, truncated to 5; a crit gives 12.6 − 3 = 9.6, so 9.
        dmgStruct.dmg = Mathf.Max(0, (int)(dmg - defValue));
        if (dmgStruct.dmg <= 0)
            return dmgStruct;

        if (defender.stats.TryGetValue(StatType.Dodge, out int dodge) && Random.Range(0, 100) < dodge)
            dmgStruct.isDodge = true;
        else if (defender.stats.ContainsKey(StatType.Shield))
            dmgStruct.isShielded = true;
        return dmgStruct;
    }
}
