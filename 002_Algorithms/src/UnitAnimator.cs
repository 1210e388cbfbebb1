/*
 * Plays a unit's animation and sound for its current state. Each Begin method and DeathEvent stops
 * running coroutines, sets m_State and restarts the AnimateUnit loop. That loop asks
 * DoAnimationStates to play the state's clip and waits the returned time before
 * PostAnimationEffect moves on. Looping states return 0 and are re-issued each frame; attacks and
 * waits return their clip length, then fall back to Idle. Death and electrocution set m_Dying,
 * which blocks every later Begin call, and end by destroying the object.
 */
using UnityEngine;
using System.Collections;

public class UnitAnimator : MonoBehaviour
{
    public UnitAnimtions m_State = UnitAnimtions.Idle;

    /// <summary>
    /// If this is unset, Awake takes an Animation from this object or its children.
    /// </summary>
    public Animation m_Animator = null;

    public string m_IdleAnimation = string.Empty;
    public string m_WalkAnimation = string.Empty;
    public string m_RunAnimation = string.Empty;
    public string m_DeathAnimation = string.Empty;
    public string m_WaitAnimation = string.Empty;
    public string m_ElectrocuteAnimation = string.Empty;

    public bool m_PlaySFXOnEnable = true;

    public string[] m_AttackAnimation;

    public AudioClip m_WalkSFX = null;
    public AudioClip m_AttackSFX = null;
    public AudioClip m_SpawnSFX = null;
    public AudioClip m_DeathSFX = null;

    /// <summary>
    /// Set only once a death or electrocute clip starts; nothing in this class clears it.
    /// </summary>
    protected bool m_Dying = false;

    public enum UnitAnimtions
    {
        Idle = 0,
        Walking,
        Running,
        Attacking,
        Death,
        Waiting,
        Special,
        PickUp,
        Carried,
        Throwing,
        Electrocute
    }

    private void Awake()
    {
        if (m_Animator == null)
        {
            m_Animator = gameObject.GetComponentInChildren<Animation>();
        }
    }

    protected IEnumerator AnimateUnit()
    {
        if(m_Dying)
            yield break;

        while (true)
        {
            // A return of 0 waits about one frame, so a looping state is played again on the next
            // frame.
            yield return new WaitForSeconds(DoAnimationStates());
            PostAnimationEffect();
        }
    }

    private void OnEnable()
    {
       
        if (m_PlaySFXOnEnable)
        {
            // In split-screen mode sounds play as 2D, otherwise as 3D at this unit's transform;
            // the same choice is repeated for the attack and death sounds.
            if (GameManager.Instance.IsInSplitScreenMode())
            {
                E3CrappySoundManager.Play2DSound(m_SpawnSFX);
            }
            else
            {
                E3CrappySoundManager.Play3DSound(m_SpawnSFX, transform);
            }
        }
    }

    protected virtual float DoAnimationStates()
    {
        switch (m_State)
        {
            case UnitAnimtions.Idle:
                {
                    if (m_IdleAnimation != string.Empty)
                    {
                        m_Animator.Play(m_IdleAnimation);
                        m_Animator.wrapMode = WrapMode.Loop;
                    }
                }
                break;

            case UnitAnimtions.Walking:
                {
                    if (m_WalkAnimation != string.Empty)
                    {
                        m_Animator.Play(m_WalkAnimation);
                        m_Animator.wrapMode = WrapMode.Loop;                        
                    }
                }
                break;

            case UnitAnimtions.Running:
                {
                    if (m_RunAnimation != string.Empty)
                    {
                        m_Animator.Play(m_RunAnimation);
                        m_Animator.wrapMode = WrapMode.Loop;                        
                    }
                }
                break;

            case UnitAnimtions.Attacking:
                {
                    if (m_AttackAnimation.Length > 0)
                    {
                        // Random.Range with ints excludes the upper bound, so any index can be
                        // picked. An empty name plays nothing and falls through to return 0.
                        string _attackAnimationString = m_AttackAnimation[Random.Range(0, m_AttackAnimation.Length)];
                        if (_attackAnimationString != string.Empty)
                        {
                            if (GameManager.Instance.IsInSplitScreenMode())
                            {
                                E3CrappySoundManager.Play2DSound(m_AttackSFX);
                            }
                            else
                            {
                                E3CrappySoundManager.Play3DSound(m_AttackSFX, transform);
                            }
                            m_Animator.Play(_attackAnimationString);
                            // ClampForever holds the last frame, and returning the clip length
                            // makes AnimateUnit wait for the whole swing before
                            // PostAnimationEffect returns the unit to Idle.
                            m_Animator.wrapMode = WrapMode.ClampForever;
                            return m_Animator[_attackAnimationString].length;
                        }
                    }
                }
                break;

            case UnitAnimtions.Waiting:
                {
                    if (m_WaitAnimation != string.Empty)
                    {
                        m_Animator.Play(m_WaitAnimation);
                        m_Animator.wrapMode = WrapMode.ClampForever;
                        return m_Animator[m_WaitAnimation].length;
                    }
                }
                break;

            case UnitAnimtions.Death:
                {
                    if (m_DeathAnimation != string.Empty)
                    {
                        m_Animator.Play(m_DeathAnimation);
                        // m_Dying is set only when a clip exists. With no death clip this case
                        // returns 0, and the object is destroyed on the next pass without m_Dying
                        // ever being set.
                        m_Dying = true;
                        return m_Animator[m_DeathAnimation].length;
                    }
                    break;
                }
            case UnitAnimtions.Electrocute:
                {
                    if (m_ElectrocuteAnimation != string.Empty)
                    {
                        m_Animator.Play(m_ElectrocuteAnimation);
                        m_Dying = true;
                        return m_Animator[m_ElectrocuteAnimation].length;
                    }
                    break;
                }
        }

        // States without a case here, and states whose clip name is empty, get no wait.
        return 0;
    }

    /// <summary>
    /// Runs after each wait. Attack and wait drop back to Idle, which the loop then plays; finished
    /// death states remove the game object; other states stay as they are.
    /// </summary>
    protected virtual void PostAnimationEffect()
    {
        switch (m_State)
        {
            case UnitAnimtions.Attacking:
            case UnitAnimtions.Waiting:
                m_State = UnitAnimtions.Idle;
                break;

            case UnitAnimtions.Death:
            case UnitAnimtions.Electrocute:
                Destroy(gameObject);
                break;
        }
    }

    public void GoIdle()
    {
        if(m_Dying)
            return;
        
        if (m_State == UnitAnimtions.Idle)
            return;

        // Stopping coroutines ends the previous state's loop, so two loops never drive the
        // animation at once. The Begin methods below repeat this pattern: dying check, same-state
        // check, stop, set, restart.
        StopAllCoroutines();

        m_State = UnitAnimtions.Idle;

        if (m_Animator != null)
        {
            StartCoroutine(AnimateUnit());
        }
    }

    public void BeginWalk()
    {
        if(m_Dying)
            return;
        
        if (m_State == UnitAnimtions.Walking)
            return;

        StopAllCoroutines();

        m_State = UnitAnimtions.Walking;

        if (m_Animator != null)
        {
            StartCoroutine(AnimateUnit());
        }
    }

    public void BeginRun()
    {
        if(m_Dying)
            return;
        
        if (m_State == UnitAnimtions.Running)
            return;

        StopAllCoroutines();

        m_State = UnitAnimtions.Running;

        if (m_Animator != null)
        {
            StartCoroutine(AnimateUnit());
        }
    }

    public void BeginAttack()
    {
        if(m_Dying)
            return;
        
        if (m_State == UnitAnimtions.Attacking)
            return;

        StopAllCoroutines();

        m_State = UnitAnimtions.Attacking;

        if (m_Animator != null)
        {
            StartCoroutine(AnimateUnit());
        }
    }

    public void BeginWait()
    {
        if(m_Dying)
            return;
        
        if (m_State == UnitAnimtions.Waiting)
            return;

        StopAllCoroutines();

        m_State = UnitAnimtions.Waiting;

        if (m_Animator != null)
        {
            StartCoroutine(AnimateUnit());
        }
    }

    public void BeginThrow()
    {
        if(m_Dying)
            return;
        
        if (m_State == UnitAnimtions.Throwing)
            return;

        StopAllCoroutines();

        // Throwing has no case in DoAnimationStates or PostAnimationEffect here, so the loop plays
        // nothing new and the state stays until another call changes it.
        m_State = UnitAnimtions.Throwing;

        if (m_Animator != null)
        {
            StartCoroutine(AnimateUnit());
        }
    }

    public void BeginElectrocute()
    {
        if (m_Dying)
            return;

        // The death sound plays before the same-state check, so calling again while already
        // electrocuting replays it.
        if (GameManager.Instance.IsInSplitScreenMode())
        {
            E3CrappySoundManager.Play2DSound(m_DeathSFX);
        }
        else
        {
            E3CrappySoundManager.Play3DSound(m_DeathSFX, transform);
        }

        if (m_State == UnitAnimtions.Electrocute)
            return;

        StopAllCoroutines();

        m_State = UnitAnimtions.Electrocute;

        if (m_Animator != null)
        {
            StartCoroutine(AnimateUnit());
        }
    }

    public void BeginSpecial()
    {
        if(m_Dying)
            return;
        
        if (m_State == UnitAnimtions.Special)
            return;

        StopAllCoroutines();

        // Special only records the state; no AnimateUnit loop is started, so the clip already
        // playing is not changed.
        m_State = UnitAnimtions.Special;
    }

    public virtual void BeginPickup(bool a_IsWyvern)
    {
    }

    public void DeathEvent(DamageType a_DamageType)
    {
        // Unlike the Begin methods, this ignores m_Dying and refuses only when already in a death
        // state, so it overrides any other state.
        if(m_State == UnitAnimtions.Death || m_State == UnitAnimtions.Electrocute)
            return;

        StopAllCoroutines();

        if (a_DamageType == DamageType.ELECTRIC)
        {
            m_State = UnitAnimtions.Electrocute;
        }
        else
        {
            m_State = UnitAnimtions.Death;
        }
        
        // Without an Animation no loop runs, so PostAnimationEffect never destroys the object, but
        // the death sound below still plays.
        if (m_Animator != null)
        {
            StartCoroutine(AnimateUnit());
        }

        if(GameManager.Instance.IsInSplitScreenMode())
        {
            E3CrappySoundManager.Play2DSound(m_DeathSFX);
        }
        else
        {
            E3CrappySoundManager.Play3DSound(m_DeathSFX, transform);
        }        
    }

    public void ChangeWalkAnimation(string a_NewWalk)
    {
        // The indexer returns the clip's state or null, so only clip names the Animation component
        // knows are accepted; an unknown name keeps the current walk.
        if (m_Animator[a_NewWalk])
        {
            m_WalkAnimation = a_NewWalk;
        }
    }

    public void ChangeAttackAnimation(string a_NewAttack)
    {
        if (m_Animator[a_NewAttack])
        {
            // Replaces the whole random attack set with this single clip.
            m_AttackAnimation = new string[] { a_NewAttack };
        }
    }

    public void BeginCarry()
    {
        if(m_Dying)
            return;
        
        if (m_State == UnitAnimtions.Carried)
            return;

        StopAllCoroutines();

        m_State = UnitAnimtions.Carried;
    }

    public virtual void ForceCarry()
    {
        if(m_Dying)
            return;
        
        if (m_State == UnitAnimtions.Carried)
            return;

        StopAllCoroutines();

        m_State = UnitAnimtions.Carried;
    }

    public virtual void BeginPickup()
    {
    }
}
