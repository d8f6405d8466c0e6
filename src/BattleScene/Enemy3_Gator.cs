/*
 * On each attack bonus, gives the player one Weak stack half the time.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy_Gator : Enemy
{
    public override void OnAttackBonous(int value)
    {
        // The range yields 0 to 99, so values below 50 give exactly 50%.
        if (Random.Range(0, 100) < 50)
        {
            EventManager.Instance.OnSendEvent("PlayerGettingStat",
                new StatArgs(StatType.Weak, 1));
        }
    }
}
