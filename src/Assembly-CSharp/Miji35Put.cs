/*
 * Boost value grows as the enemy loses health: 30 times the missing fraction, truncated, so 50 of
 * 100 left gives 15.
 */
using UnityEngine;

public class Miji35Put : MijiEffect 
{
    public override int BoostedValue(Enemy enemy)
    {
        int maxHelath = enemy.enemyInfo.health;
        int currentHealth = enemy.currentHealth;
        return (int)(30 * (1 - (float)currentHealth / maxHelath));
    }
}
