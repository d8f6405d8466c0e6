/*
 * Hurts itself for ten at each turn over and ends the battle as soon as that kills it.
 */
using DG.Tweening;

public class Enemy_Baozi : Enemy
{
    public override void TurnOverAction()
    {
        TakeDamage(10);
        if (isDead)
        {
            EndBattle();
        }
    }
}
