/*
 * Drives one enemy's Animator through cached trigger hashes and exposes the BloodPoint child where
 * damage text and effects appear. Init must run before any other call.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyControl : MonoBehaviour
{
    private Animator thisAnimator;
    /// <summary>
    /// Hashing once per class avoids a string lookup on every SetTrigger.
    /// </summary>
    private static readonly int Attack = Animator.StringToHash("Attack");
    private static readonly int Defense = Animator.StringToHash("Defense");
    private static readonly int Reset1 = Animator.StringToHash("Reset");
    private Transform bloodPoint;

    public Transform BloodPoint
    {
        get => bloodPoint;
        set => bloodPoint = value;
    }

    public void Init()
    {
        thisAnimator = GetComponent<Animator>();
        // Finds a direct child named BloodPoint, giving null if there is none.
        bloodPoint = transform.Find("BloodPoint");
    }

    public void AttackAnim()
    {
        thisAnimator.SetTrigger(Attack);
    }

    public void DefenseAnim()
    {
        thisAnimator.SetTrigger(Defense);
    }

    public void Reset()
    {
        thisAnimator.SetTrigger(Reset1);
    }
}
