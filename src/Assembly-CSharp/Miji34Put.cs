/*
 * When placed, deals 15 damage to the enemy and runs its end-of-battle check, but only while
 * player Health is below half of MaxHealth: with MaxHealth 100, Health 49 triggers it and 50 does
 * not.
 */
using UnityEngine;

public class Miji34Put : MijiEffect 
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        GameData data = GameManager.Instance.GameData;

        if (data.Health >= data.MaxHealth * 0.5f)
            return;

        enemy.TakeDamage(15);
        enemy.EndBattleCheck();
    }
}
