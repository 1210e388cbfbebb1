/*
 * Models a patch that can catch fire, burn for a while damaging ground units around it, and then
 * go out. Every instance joins the static dormant list in Awake. Ignite moves it to the active
 * list, and Douse takes it off the active list without returning it to the dormant one. In
 * real-time games Update counts burn time and deals damage on a timer; in turn-based games each
 * GameManager round end triggers one damage pass. Each damage pass also calls ExplosionEvent, so
 * fire spreads to any unlit patch whose radius overlaps this one's, while DouseEvent puts out lit
 * patches in an area at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class FlammableSubstance : MonoBehaviour
{
    /// <summary>
    /// Seconds between real-time damage ticks; Ignite also starts the first countdown at this
    /// value.
    /// </summary>
    private const float DAMAGE_TICK_TIMER = 1.5f;

    /// <summary>
    /// Patches not yet lit, which ExplosionEvent scans. Douse never puts a patch back here, so a
    /// fire that has gone out can't be relit through ExplosionEvent.
    /// </summary>
    public static List<FlammableSubstance> m_DormantFlammable = new List<FlammableSubstance>();

    /// <summary>
    /// Patches currently burning, which DouseEvent scans.
    /// </summary>
    public static List<FlammableSubstance> m_ActiveFlammable = new List<FlammableSubstance>();

    private bool m_Ignited;

    private bool m_CalcRealTime;

    private float m_TimeBurned;

    public int m_OwnerID;

    [SerializeField]
    private GameObject m_FlameEffect;

    public float m_Radius = 6f;

    [Header("Real Time Duration (Seconds)"), Header("(Tick every 0.5f)")]
    public float m_RTDuration = 2.5f;

    [Header("Turn Based Duration")]
    public int m_TBDuration = 1;

    public float m_DamagePerTick = 0.1f;

    public float m_DamagePerTickTurnBased = 0.25f;

    private float m_TimeTilDamage = 0.5f;

    /// <summary>
    /// Starts at 1 and rises before the duration check, so a patch burns for the larger of
    /// m_TBDuration - 1 and one round ends. For example, m_TBDuration 3 deals damage at two round
    /// ends and then douses.
    /// </summary>
    private int m_TurnsBurned = 1;

    public float m_TimeToDestroy = 3f;

    public List<ParticleSystem> m_ParticlesToUnloop = new List<ParticleSystem>();

    public bool Ignited
    {
        get
        {
            return this.m_Ignited;
        }
    }

    protected virtual void Awake()
    {
        FlammableSubstance.m_DormantFlammable.Add(this);
        // The subscription lasts for the object's whole life and is matched by the unsubscribe in
        // OnDestroy.
        GameManager.OnRoundEnded += new Action(this.IncrementRound);
    }

    protected virtual void OnDestroy()
    {
        // A new delegate for the same method and target compares equal, so this removes the
        // handler added in Awake.
        GameManager.OnRoundEnded -= new Action(this.IncrementRound);
        // Removes the patch from both lists, since a destroyed patch may be in either one or
        // neither.
        FlammableSubstance.m_DormantFlammable.Remove(this);
        FlammableSubstance.m_ActiveFlammable.Remove(this);
    }

    protected virtual void Update()
    {
        // Only lit patches in real-time mode advance here; turn-based burning is driven by
        // IncrementRound.
        if (!this.m_CalcRealTime || !this.m_Ignited)
        {
            return;
        }
        this.m_TimeBurned += Time.deltaTime;
        this.m_TimeTilDamage -= Time.deltaTime;
        if (this.m_TimeTilDamage <= 0f)
        {
            this.m_TimeTilDamage = DAMAGE_TICK_TIMER;
            this.DealDamage();
        }
        // Example: with m_RTDuration 2.5, the first tick lands at 1.5 s and the fire goes out at
        // 2.5 s, before a second tick at 3.0 s, so it deals one damage pass.
        if (this.m_TimeBurned >= this.m_RTDuration)
        {
            this.Douse(false);
        }
    }

    private void DealDamage()
    {
        // Only colliders in the layer mask whose Hitpoints are flagged as ground units take
        // damage. The amount follows the mode fixed at ignition.
        Collider[] array = Physics.OverlapSphere(base.transform.position, this.m_Radius, 131072);
        for (int i = 0; i < array.Length; i++)
        {
            Hitpoints component = array[i].GetComponent<Hitpoints>();
            if (component != null && component.m_isGroundUnit)
            {
                component.ApplyDamage(this.m_OwnerID, (!this.m_CalcRealTime) ? this.m_DamagePerTickTurnBased : this.m_DamagePerTick, DamageType.EXPLOSIVE);
            }
        }
        // Each damage pass doubles as an explosion at this patch, lighting unlit patches in range.
        FlammableSubstance.ExplosionEvent(base.transform.position, this.m_Radius);
    }

    private void IncrementRound()
    {
        if (this.m_Ignited)
        {
            this.m_TurnsBurned++;
            this.DealDamage();
            if (this.m_TurnsBurned >= this.m_TBDuration)
            {
                this.Douse(false);
            }
        }
    }

    public virtual void Ignite(int a_PlayerID = -1)
    {
        if (!this.m_Ignited)
        {
            // The real-time or turn-based mode is fixed at ignition from the game rules.
            this.m_CalcRealTime = !GameManager.Instance.m_GameRules.m_TurnBased;
            FlammableSubstance.m_DormantFlammable.Remove(this);
            FlammableSubstance.m_ActiveFlammable.Add(this);
            if (this.m_FlameEffect != null)
            {
                this.m_FlameEffect.SetActive(true);
            }
            // Restarts the countdown so the first real-time damage lands 1.5 s after ignition.
            this.m_TimeTilDamage = DAMAGE_TICK_TIMER;
            this.m_Ignited = true;
        }
    }

    public virtual void Douse(bool a_InstantExtinguish = false)
    {
        if (this.m_Ignited)
        {
            FlammableSubstance.m_ActiveFlammable.Remove(this);
            this.m_Ignited = false;
            // Stops the listed particles looping, so they finish their current cycle and stop.
            for (int i = 0; i < this.m_ParticlesToUnloop.Count; i++)
            {
                this.m_ParticlesToUnloop[i].loop = false;
            }
            // An instant extinguish hides the flame and keeps the object; otherwise the object is
            // destroyed after m_TimeToDestroy seconds.
            if (a_InstantExtinguish)
            {
                if (this.m_FlameEffect != null)
                {
                    this.m_FlameEffect.SetActive(false);
                }
            }
            else
            {
                UnityEngine.Object.Destroy(base.gameObject, this.m_TimeToDestroy);
            }
        }
    }

    public static void ExplosionEvent(Vector3 a_Location, float a_Radius)
    {
        // Walks backwards because Ignite removes the patch from this list mid-loop. The bounds
        // check skips any index that earlier removals have left past the end.
        for (int i = FlammableSubstance.m_DormantFlammable.Count - 1; i >= 0; i--)
        {
            if (i >= FlammableSubstance.m_DormantFlammable.Count)
            {
                continue;
            }
            // Ranges add together: a patch of radius 6 ignites from a blast of radius 6 up to 12
            // units away.
            if (!FlammableSubstance.m_DormantFlammable[i].Ignited && Vector3.Distance(FlammableSubstance.m_DormantFlammable[i].transform.position, a_Location) <= FlammableSubstance.m_DormantFlammable[i].m_Radius + a_Radius)
            {
                FlammableSubstance.m_DormantFlammable[i].Ignite(-1);
            }
        }
    }

    public static void DouseEvent(Vector3 a_Location, float a_Radius)
    {
        // Walks backwards because Douse removes the patch from this list mid-loop, with the same
        // bounds check as ExplosionEvent.
        for (int i = FlammableSubstance.m_ActiveFlammable.Count - 1; i >= 0; i--)
        {
            if (i >= FlammableSubstance.m_ActiveFlammable.Count)
            {
                continue;
            }
            if (FlammableSubstance.m_ActiveFlammable[i].Ignited && Vector3.Distance(FlammableSubstance.m_ActiveFlammable[i].transform.position, a_Location) <= FlammableSubstance.m_ActiveFlammable[i].m_Radius + a_Radius)
            {
                FlammableSubstance.m_ActiveFlammable[i].Douse(true);
            }
        }
    }
}
#pragma warning restore 168
#pragma warning restore 219
