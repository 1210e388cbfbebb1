/*
 * Drives a dragon through picking up, carrying and throwing a cow using three fixed clip names,
 * falling back to the base UnitAnimator for other states. DoAnimationStates plays the clip for the
 * current state and hands its length back; Carried loops and returns zero. PostAnimationEffect
 * moves PickUp to Carried and Waiting to Idle, destroys the object after Attacking, Death or
 * Throwing, and ragdolls it after Electrocute. Unlike CowAnimator, it does not call the base
 * PostAnimationEffect.
 */
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class DragonAnimator : UnitAnimator
{
    public string m_CowPickupAnimation;

    public string m_CowCarryAnimation;

    public string m_CowThrowAnimation;

    protected override float DoAnimationStates()
    {
        switch (this.m_State)
        {
            case UnitAnimator.UnitAnimtions.PickUp:
                // An empty clip name breaks out of the switch and lets the base class handle the
                // state.
                if (this.m_CowPickupAnimation != string.Empty)
                {
                    this.m_Animator.Play(this.m_CowPickupAnimation);
                    this.m_Animator.wrapMode = WrapMode.Once;
                    return this.m_Animator[this.m_CowPickupAnimation].length;
                }
                break;
            case UnitAnimator.UnitAnimtions.Throwing:
                if (this.m_CowThrowAnimation != string.Empty)
                {
                    this.m_Animator.Play(this.m_CowThrowAnimation);
                    this.m_Animator.wrapMode = WrapMode.Once;
                    return this.m_Animator[this.m_CowThrowAnimation].length;
                }
                break;
            case UnitAnimator.UnitAnimtions.Carried:
                if (this.m_CowCarryAnimation != string.Empty)
                {
                    this.m_Animator.Play(this.m_CowCarryAnimation);
                    this.m_Animator.wrapMode = WrapMode.Loop;
                }
                // Carried returns zero whether or not a clip name is set.
                return 0f;
        }
        return base.DoAnimationStates();
    }

    protected override void PostAnimationEffect()
    {
        switch (this.m_State)
        {
            case UnitAnimator.UnitAnimtions.PickUp:
                this.m_State = UnitAnimator.UnitAnimtions.Carried;
                break;
            // The dragon object is destroyed once an attack, death or throw animation finishes.
            case UnitAnimator.UnitAnimtions.Attacking:
            case UnitAnimator.UnitAnimtions.Death:
            case UnitAnimator.UnitAnimtions.Throwing:
                UnityEngine.Object.Destroy(base.gameObject);
                break;
            case UnitAnimator.UnitAnimtions.Waiting:
                this.m_State = UnitAnimator.UnitAnimtions.Idle;
                break;
            case UnitAnimator.UnitAnimtions.Electrocute:
                this.RagdollDragon();
                break;
        }
    }

    public override void BeginPickup()
    {
        if (base.m_Dying)
        {
            return;
        }
        // A repeated pickup request while already in PickUp is ignored, so the pickup animation is
        // not restarted.
        if (this.m_State == UnitAnimator.UnitAnimtions.PickUp)
        {
            return;
        }
        // Stops any running coroutine on this component before restarting AnimateUnit in the
        // PickUp state.
        base.StopAllCoroutines();
        this.m_State = UnitAnimator.UnitAnimtions.PickUp;
        if (this.m_Animator != null)
        {
            base.StartCoroutine(base.AnimateUnit());
        }
    }

    public override void ForceCarry()
    {
        base.ForceCarry();
        this.m_Animator.Play(this.m_CowCarryAnimation);
        this.m_Animator.wrapMode = WrapMode.Loop;
    }

    /// <summary>
    /// Triggers the Hitpoints ragdoll when that component is present, then destroys the dragon
    /// object either way.
    /// </summary>
    private void RagdollDragon()
    {
        Hitpoints component = base.GetComponent<Hitpoints>();
        if (component != null)
        {
            component.ForceRagdoll();
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }
}
#pragma warning restore 168
#pragma warning restore 219
