/*
 * Picks which pickup, carried and throw clips a cow plays, based on whether a wyvern or a dragon
 * grabbed it, and drives them through the UnitAnimator state machine. BeginPickup stores the three
 * clip names for the grabbing race, sets the PickUp state and restarts the base AnimateUnit
 * coroutine. DoAnimationStates plays the clip for the current state and hands its length back to
 * the base class. PostAnimationEffect then moves PickUp on to Carried and Throwing back to Idle,
 * while ForceCarry jumps straight to the looping carried clip.
 */
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class CowAnimator : UnitAnimator
{
    public string m_PickedUpAnimationDragon;

    public string m_PickedUpAnimationWyvern;

    public string m_ThrowAnimationDragon;

    public string m_ThrowAnimationWyvern;

    public string m_CarriedWyvern;

    public string m_CarriedDragon;

    private string m_CurrentPickupAnim;

    private string m_CurrentThrowAnim;

    private string m_CurrentCarriedAnim;

    protected override float DoAnimationStates()
    {
        switch (this.m_State)
        {
            case UnitAnimator.UnitAnimtions.PickUp:
                // If this race has no pickup clip name, the case breaks out and the base class
                // handles PickUp instead.
                if (this.m_CurrentPickupAnim != string.Empty)
                {
                    this.m_Animator.Play(this.m_CurrentPickupAnim);
                    this.m_Animator.wrapMode = WrapMode.Once;
                    // For one-shot states, the clip length is the value handed back to the base
                    // class.
                    return this.m_Animator[this.m_CurrentPickupAnim].length;
                }
                break;
            case UnitAnimator.UnitAnimtions.Throwing:
                if (this.m_CurrentThrowAnim != string.Empty)
                {
                    this.m_Animator.Play(this.m_CurrentThrowAnim);
                    this.m_Animator.wrapMode = WrapMode.Once;
                    return this.m_Animator[this.m_CurrentThrowAnim].length;
                }
                break;
            case UnitAnimator.UnitAnimtions.Carried:
                if (this.m_CurrentCarriedAnim != string.Empty)
                {
                    this.m_Animator.Play(this.m_CurrentCarriedAnim);
                    this.m_Animator.wrapMode = WrapMode.Loop;
                }
                // Carried loops, so it returns zero rather than a length. It does this even when
                // no clip name is set, and it never falls through to the base class.
                return 0f;
        }
        return base.DoAnimationStates();
    }

    protected override void PostAnimationEffect()
    {
        // The base effect runs before the switch, so the switch reads m_State as the base left it.
        base.PostAnimationEffect();
        switch (this.m_State)
        {
            case UnitAnimator.UnitAnimtions.PickUp:
                this.m_State = UnitAnimator.UnitAnimtions.Carried;
                break;
            case UnitAnimator.UnitAnimtions.Throwing:
                this.m_State = UnitAnimator.UnitAnimtions.Idle;
                break;
        }
    }

    public override void BeginPickup(bool a_IsWyvern)
    {
        if (base.m_Dying)
        {
            return;
        }
        // A repeated pickup request while already in PickUp is ignored, so the running pickup
        // animation is not restarted.
        if (this.m_State == UnitAnimator.UnitAnimtions.PickUp)
        {
            return;
        }
        // Stops any coroutine still running on this component, so a new AnimateUnit can start
        // without a second one driving the state.
        base.StopAllCoroutines();
        // All three clip names are chosen together, so a later throw uses the clip of the same
        // race that picked the cow up. False selects the dragon clips.
        this.m_CurrentCarriedAnim = ((!a_IsWyvern) ? this.m_CarriedDragon : this.m_CarriedWyvern);
        this.m_CurrentPickupAnim = ((!a_IsWyvern) ? this.m_PickedUpAnimationDragon : this.m_PickedUpAnimationWyvern);
        this.m_CurrentThrowAnim = ((!a_IsWyvern) ? this.m_ThrowAnimationDragon : this.m_ThrowAnimationWyvern);
        this.m_State = UnitAnimator.UnitAnimtions.PickUp;
        // Without an animator, only the state changes and no clip plays.
        if (this.m_Animator != null)
        {
            base.StartCoroutine(base.AnimateUnit());
        }
    }

    public override void ForceCarry()
    {
        base.ForceCarry();
        // Plays whichever carried clip the last BeginPickup stored.
        this.m_Animator.Play(this.m_CurrentCarriedAnim);
        this.m_Animator.wrapMode = WrapMode.Loop;
    }

    public CowAnimator()
    {
    }
}
#pragma warning restore 168
#pragma warning restore 219
