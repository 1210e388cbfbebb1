/*
 * A pooled, reusable audio source that plays one clip either flat with a pan or positioned in 3D,
 * optionally following a target. When the clip ends, it puts itself back into the
 * E3CrappySoundManager pool. Volume is scaled by the master and sound volume settings read at the
 * moment of playing, with 2D sounds at half that level. Awake must run before Play3D or
 * ReturnAfterPlaying, because both use the cached transform.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class E3CrappyAudioSource : MonoBehaviour
{
    protected Transform m_Transform;

    public AudioSource m_AudioSource;

    protected Transform m_TargetTransform;

    /// <summary>
    /// Product of the two volume settings. For example, master 0.8 and sound 0.5 give 0.4, so the
    /// single-argument Play2D sets a volume of 0.2.
    /// </summary>
    private float settingsSoundVolume
    {
        get
        {
            return UserSettings.MasterVolume * UserSettings.SoundVolume;
        }
    }

    protected void Awake()
    {
        this.m_Transform = base.transform;
    }

    public void Play2D(AudioClip a_Clip, float a_Pan)
    {
        this.m_AudioSource.clip = a_Clip;
        this.m_AudioSource.loop = false;
        this.m_AudioSource.panStereo = a_Pan;
        // A spatial blend of 0 makes the source fully 2D, so the pan applies and listener distance
        // does not.
        this.m_AudioSource.spatialBlend = 0f;
        this.m_AudioSource.volume = this.settingsSoundVolume * 0.5f;
        this.m_AudioSource.Play();
        base.StartCoroutine(this.ReturnAfterPlaying());
    }

    public void Play2D(AudioClip a_Clip, float a_Pan, float a_Volume)
    {
        this.m_AudioSource.clip = a_Clip;
        this.m_AudioSource.loop = false;
        this.m_AudioSource.panStereo = a_Pan;
        this.m_AudioSource.spatialBlend = 0f;
        // Example: a settings product of 0.4 and an a_Volume of 0.5 give 0.4 × 0.5 × 0.5 = 0.1.
        this.m_AudioSource.volume = this.settingsSoundVolume * a_Volume * 0.5f;
        this.m_AudioSource.Play();
        base.StartCoroutine(this.ReturnAfterPlaying());
    }

    public void Play3D(AudioClip a_Clip, Vector3 a_Position, Transform a_Target = null)
    {
        if (a_Target != null)
        {
            this.m_TargetTransform = a_Target;
            // The follow coroutine keeps moving the source each frame until the target is cleared
            // or destroyed; a_Position is ignored in this branch.
            base.StartCoroutine(this.FollowTarget());
        }
        else
        {
            this.m_Transform.position = a_Position;
        }
        this.m_AudioSource.clip = a_Clip;
        this.m_AudioSource.loop = false;
        this.m_AudioSource.panStereo = 0f;
        this.m_AudioSource.spatialBlend = 1f;
        this.m_AudioSource.volume = this.settingsSoundVolume;
        this.m_AudioSource.Play();
        base.StartCoroutine(this.ReturnAfterPlaying());
    }

    protected IEnumerator FollowTarget()
    {
        // Unity's overloaded null check also ends the loop when the target object has been
        // destroyed.
        while (this.m_TargetTransform != null)
        {
            this.m_Transform.position = this.m_TargetTransform.position;
            yield return null;
        }
    }

    protected IEnumerator ReturnAfterPlaying()
    {
        while (this.m_AudioSource.isPlaying)
        {
            yield return null;
        }
        this.m_AudioSource.Stop();
        // Clearing the target ends FollowTarget on its next frame, so a reused source doesn't keep
        // tracking an old target.
        this.m_TargetTransform = null;
        // Re-parents the source under the manager and pushes it onto the stack, making it
        // available to the next GrabAudio.
        E3CrappySoundManager.AddToPool(this.m_Transform, this);
    }
}
#pragma warning restore 168
#pragma warning restore 219
