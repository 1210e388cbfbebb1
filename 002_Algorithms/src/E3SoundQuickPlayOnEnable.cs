/*
 * Like E3SoundQuickPlay, but starts the delayed sound on every enable, so a reused object can play
 * it again. The same free-source ratio check and split-screen choice apply.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class E3SoundQuickPlayOnEnable : MonoBehaviour
{
    public AudioClip m_ClipToPlay;

    public float m_Delay;

    public float m_MinimumFreeSourcesRatio;

    public bool m_DestroyAfter = true;

    private void OnEnable()
    {
        // Deactivating the game object stops this coroutine, so a delay cut short that way plays
        // nothing; the next enable starts a fresh one.
        base.StartCoroutine(this.DelayedAudio(this.m_ClipToPlay, this.m_Delay));
    }

    protected IEnumerator DelayedAudio(AudioClip a_Clip, float a_Delay = 0f)
    {
        yield return new WaitForSeconds(a_Delay);
        if (E3CrappySoundManager.GetFreeAudioSourcesRatio() >= this.m_MinimumFreeSourcesRatio)
        {
            if (GameManager.Instance.IsInSplitScreenMode())
            {
                E3CrappySoundManager.Play2DSound(a_Clip, -1);
            }
            else
            {
                E3CrappySoundManager.Play3DSound(a_Clip, base.transform);
            }
        }
        // With m_DestroyAfter false, the component stays and plays again on the next enable.
        if (this.m_DestroyAfter)
        {
            UnityEngine.Object.Destroy(this);
        }
    }
}
#pragma warning restore 168
#pragma warning restore 219
