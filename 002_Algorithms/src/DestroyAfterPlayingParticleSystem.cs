/*
 * Makes sure the assigned particle system plays, then destroys the whole game object in the first
 * frame the system reports it has stopped.
 */
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class DestroyAfterPlayingParticleSystem : MonoBehaviour
{
    public ParticleSystem m_ParticleSystem;

    private void Awake()
    {
        // Starts the system manually only when it won't auto-play, so it isn't played twice.
        if (!this.m_ParticleSystem.playOnAwake)
        {
            this.m_ParticleSystem.Play();
        }
    }

    private void Update()
    {
        if (this.m_ParticleSystem.isStopped)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }
}
#pragma warning restore 168
#pragma warning restore 219
