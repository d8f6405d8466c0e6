/*
 * Plays an effect and hands the controller back through the static VFXCollect callback once its
 * particle system stops.
 */
using System;
using UnityEngine;

public class VFXController : MonoBehaviour
{
    public VFXName vFXName; // ID
    private Animator vfxAnimator;

    private ParticleSystem particle;
    /// <summary>
    /// Shared by all instances; it must be assigned before any effect finishes.
    /// </summary>
    public static Action<VFXController> VFXCollect;

    private bool isActive;

    #region Standard Functions

    public void Init()
    {
        vfxAnimator = GetComponent<Animator>();
        particle = GetComponent<ParticleSystem>();
        isActive = false;
    }

    private void Update()
    {
        if (!isActive)
        {
            return;
        }

        if (particle.isPlaying)
        {
            return;
        }

        // Collected once per ShowVFX: isActive is cleared right after, and only ShowVFX on an
        // object with a particle system sets it again.
        CollectVFX();
        isActive = false;
    }

    #endregion

    #region Custom Functions

    private static readonly int Play = Animator.StringToHash("Play");

    public void ShowVFX()
    {
        if (vfxAnimator != null)
        {
            vfxAnimator.SetTrigger(Play);
        }

        if (particle == null)
        {
            return;
        }

        particle.Play();
        isActive = true;
    }

    private void CollectVFX()
    {
        VFXCollect(this); // it =this
    }

    #endregion
}
