/*
 * Asset holding one enemy's static data: name and description, maximum health, cards, loot,
 * prefab, and the Enemy subclass name used to create it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Enemy_Name", menuName = "ScriptableObjects/Enemy")]
public class EnemyInfo : ScriptableObject
{
    public int id;
    public string name;
    public string des;
    public int health;
    public Sprite artWork;
    public List<BaseCard> baseCards;
    /// <summary>
    /// EnemyPool resolves this name with Type.GetType; the default creates the base Enemy.
    /// </summary>
    public string enemyClass = "Enemy";
    public int lootedMoney;
    public string possibleLootedBag;
    public GameObject monsterPrefab;
    public bool losingBattle;
}
