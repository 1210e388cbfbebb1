/*
 * Plays one clip after a delay when the object starts, then removes this component. Playback is
 * skipped when the share of idle pooled audio sources is below m_MinimumFreeSourcesRatio. In
 * split-screen it plays flat and centred; otherwise it plays in 3D, following this object.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class E3SoundQuickPlay : MonoBehaviour
{
    public AudioClip m_ClipToPlay;

    public float m_Delay;

    public float m_MinimumFreeSourcesRatio;

    private void Start()
    {
        base.StartCoroutine(this.DelayedAudio(this.m_ClipToPlay, this.m_Delay));
    }

    protected IEnumerator DelayedAudio(AudioClip a_Clip, float a_Delay = 0f)
    {
        yield return new WaitForSeconds(a_Delay);
        if (E3CrappySoundManager.GetFreeAudioSourcesRatio() >= this.m_MinimumFreeSourcesRatio)
        {
            if (GameManager.Instance.IsInSplitScreenMode())
            {
                // ID -1 falls to the default pan, so in split-screen the sound is centred.
                E3CrappySoundManager.Play2DSound(a_Clip, -1);
            }
            else
            {
                E3CrappySoundManager.Play3DSound(a_Clip, base.transform);
            }
        }
        // Destroys only this component, not the game object, whether or not the sound played.
        UnityEngine.Object.Destroy(this);
    }
}
#pragma warning restore 168
#pragma warning restore 219
