/*
 * Base type for the effects looked up from DataBaseAccess.AllMijiEffect. Its defaults are an empty
 * hint, BothAnD false, an Excute that only logs and a BoostedValue of 0, so subclasses override
 * just what they use.
 */
using UnityEngine;

public abstract class MijiEffect 
{
    public virtual string HintContent
    {
        get
        {
            return string.Empty;
        }
    }

    public virtual bool BothAnD
    {
        get
        {
            return false;
        }
    }

    public virtual void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        Debug.Log("执行秘籍效果： " + this);
    }

    public virtual int BoostedValue(Enemy enemy)
    {
        return 0;
    }
}
