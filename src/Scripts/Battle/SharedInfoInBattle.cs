/*
 * Battle state shared between the scene controller and UI: current pace, both duel cards, their
 * damage results and the duel slot.
 */
using UnityEngine;

public class SharedInfoInBattle
{
    public Enemy enemy;

    public HealthBarInBattle playerHealth;

    public Transform playerBloodPointTrans;

    public int strPoint;

    public bool isMouseHovered;

    public SingleBaseCard enemyCard;

    public SingleBaseCard playerCard;

    public DmgStruct playerDmg;

    public DmgStruct enemyDmg;

    public BattlePace currentPace;

    public int duelTime;
}
