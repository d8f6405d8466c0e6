/*
 * Builds Enemy objects from ids. The id maps to a file name, the EnemyInfo asset at that path
 * names the Enemy subclass, reflection creates that subclass, and the new instance gets the info
 * and is reset through Spawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class EnemyPool : MonoBehaviour
{
    /// <summary>
    /// Keys are enemy ids 1 to 30; each value is appended to the EnemyInfo resource folder path.
    /// </summary>
    private Dictionary<int, string> enemyFileName;        

    /// <summary>
    /// The table is filled at construction, so it exists before any EnemySpawn call.
    /// </summary>
    public EnemyPool()
    {
        enemyFileName = new Dictionary<int, string>()
        {
            { 1, "Enemy1_BaoZi" },
            { 2, "Enemy2_Worm" },
            { 3, "Enemy3_Gator" },
            { 4, "Enemy4_Monkey" },
            { 5, "Enemy5_Spider" },
            { 6, "Enemy6_Eagle" },
            { 7, "Enemy7_Aps" },
            { 8, "Enemy8_Egret" },
            { 9, "Enemy9_TangMen" },
            { 10, "Enemy10_QuXi" },
            { 11, "Enemy11_Ophan" },
            { 12, "Enemy12_Hai" },
            { 13, "Enemy13_差役" },
            { 14, "Enemy14_里正" },
            { 15, "Enemy15_唐门内堂弟子" },
            { 16, "Enemy16_毒虫" },
            { 17, "Enemy17_心神不宁的药仙" },
            { 18, "Enemy18_唐门先头追兵" },
            { 19, "Enemy19_唐门追兵2" },
            { 20, "Enemy20_连环坞外围弟子" },
            { 21, "Enemy21_禁地守卫弟子" },
            { 22, "Enemy22_高阶守卫弟子" },
            { 23, "Enemy23_连环坞宾客" },
            { 24, "Enemy24_十二连环坞精锐" },
            { 25, "Enemy25_龙老大" },
            { 26, "Enemy26_江湖侠客" },
            { 27, "Enemy27_鬼面唐门" },
            { 28, "Enemy28_战兽" },
            { 29, "Enemy29_连环坞弟子" },
            { 30,"Enemy30_朱顺安"},
        };
    }

    public Enemy EnemySpawn(int id)
    {
        // An id with no entry makes the dictionary indexer throw KeyNotFoundException.
        var filepath = StaticData.resourcePath[ResourceType.EnemyInfo] + enemyFileName[id];
        var receivedEnemyInfo = Resources.Load<EnemyInfo>(filepath);
        var thisClass = receivedEnemyInfo.enemyClass;
        Enemy enemy = null;
        if (thisClass != null)
        {
            // A name that is not assembly-qualified is looked up in the calling assembly and the
            // core library, so every subclass named in an asset must live there.
            enemy = Activator.CreateInstance(Type.GetType(thisClass)) as Enemy;
            enemy.enemyInfo = receivedEnemyInfo;
        }

        // Spawn reads enemyInfo.health, so it must come after the info is assigned.
        enemy.Spawn();

        return enemy;
    }
}
