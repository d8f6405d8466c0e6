/*
 * Wraps a character's Animator: Init stores two callbacks and finds the BladeVFXPoint and
 * BloodPoint child transforms, the Anim methods fire Animator triggers, and two private methods
 * forward to the stored callbacks.
 */
using UnityEngine;

public class CharacterControl : MonoBehaviour
{
    private Animator thisAnimator;
    public Transform BloodPoint { get; set; }
    public Transform BladeVFXPoint { get; set; }
    public System.Action OnDuelAct;
    public System.Action ShowBladeAct;

    /// <summary>
    /// Must run before any animation call, since thisAnimator is only assigned here; Find returns
    /// null if a child is missing.
    /// </summary>
    public void Init(System.Action duelAct, System.Action bladeVFx)
    {
        OnDuelAct = duelAct;
        ShowBladeAct = bladeVFx;
        thisAnimator = GetComponent<Animator>();
        BladeVFXPoint = transform.Find("BladeVFXPoint");
        BloodPoint = transform.Find("BloodPoint");
    }

    public void AttackAnim()
    {
        thisAnimator.SetTrigger("Attack");
    }

    public void DefenseAnim()
    {
        thisAnimator.SetTrigger("Defense");
    }

    public void Reset()
    {
        thisAnimator.SetTrigger("Reset");
    }


    private void OnDuel()
    {
        if (OnDuelAct != null)
        {
            OnDuelAct();
        }
    }

    private void ShowBladeVFX()
    {
        if (ShowBladeAct != null)
        {
            ShowBladeAct();
        }
    }
}
