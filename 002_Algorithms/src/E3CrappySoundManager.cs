/*
 * Keeps a stack of reusable E3CrappyAudioSource objects and offers static calls that play a clip
 * in 2D with a pan, or in 3D at a point or on a moving target. Each play call pops a source, or
 * creates one when the stack is empty, and the source pushes itself back through AddToPool when it
 * finishes. Awake sets the static instance, pre-fills m_PoolSize sources and may add a local
 * AudioListener; every static call relies on that instance. The NoRepeat variants skip a clip
 * identical to the last one passed to the same variant.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class E3CrappySoundManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The static play, pool and ratio calls all dereference it.
    /// </summary>
    public static E3CrappySoundManager instance = null;

    public int m_PoolSize = 32;

    public GameObject m_AudioSourcePrefab;

    /// <summary>
    /// Holds only idle sources; a playing source is off the stack until ReturnAfterPlaying pushes
    /// it back.
    /// </summary>
    protected Stack<E3CrappyAudioSource> m_SourcePool = new Stack<E3CrappyAudioSource>();

    protected Transform m_Transform;

    public AudioClip m_SFX_ShowBuildMenu;

    public AudioClip m_SFX_HighlightBuildIcon;

    public AudioClip m_SFX_SelectBuildIcon;

    public AudioClip m_SFX_GotGold;

    public AudioClip m_SFX_GotGems;

    public AudioClip m_SFX_ShowBook;

    public AudioClip m_SFX_HideBook;

    public AudioClip m_SFX_TurnBook;

    public AudioClip m_SFX_ButtonClick;

    public AudioClip m_SFX_CancelClick;

    public bool m_bCreateAudioListener;

    protected static AudioListener m_LocalAudioListener;

    private static AudioClip m_Last3DSound;

    private static AudioClip m_Last2DSound;

    public static float GetFreeAudioSourcesRatio()
    {
        // The share of the configured pool that is idle: 8 free of 32 gives 0.25. Sources created
        // beyond the pool are pushed here when they finish, which can lift the ratio above 1.
        return (float)E3CrappySoundManager.instance.m_SourcePool.Count / (float)E3CrappySoundManager.instance.m_PoolSize;
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    protected void Awake()
    {
        E3CrappySoundManager.instance = this;
        this.m_Transform = base.transform;
        for (int i = 0; i < this.m_PoolSize; i++)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_AudioSourcePrefab);
            // New sources go straight onto the stack, parented under the manager.
            E3CrappySoundManager.AddToPool(gameObject.transform, gameObject.GetComponent<E3CrappyAudioSource>());
        }
        if (this.m_bCreateAudioListener)
        {
            // Stored statically so every play call can re-enable it.
            E3CrappySoundManager.m_LocalAudioListener = base.gameObject.AddComponent<AudioListener>();
        }
    }

    public static void AddToPool(Transform a_SourceT, E3CrappyAudioSource a_SourceS)
    {
        a_SourceT.parent = E3CrappySoundManager.instance.m_Transform;
        E3CrappySoundManager.instance.m_SourcePool.Push(a_SourceS);
    }

    protected E3CrappyAudioSource GrabAudio()
    {
        // Pops the most recently returned source. When none are idle it creates one, so the pool
        // can grow past m_PoolSize.
        if (this.m_SourcePool.Count > 0)
        {
            return this.m_SourcePool.Pop();
        }
        return UnityEngine.Object.Instantiate<GameObject>(this.m_AudioSourcePrefab).GetComponent<E3CrappyAudioSource>();
    }

    public static void Play2DSound(AudioClip a_ClipToPlay, int a_PlayerID)
    {
        // Each play call enables the local listener when one exists, whether or not a clip is
        // given.
        if (E3CrappySoundManager.m_LocalAudioListener)
        {
            E3CrappySoundManager.m_LocalAudioListener.enabled = true;
        }
        float a_Pan = 0f;
        switch (a_PlayerID)
        {
            // Player IDs map to pan: 0 and 2 go right, 1 and 3 go left, and any other ID stays
            // centred.
            case 0:
                a_Pan = 1f;
                break;
            case 1:
                a_Pan = -1f;
                break;
            case 2:
                a_Pan = 1f;
                break;
            case 3:
                a_Pan = -1f;
                break;
            default:
                a_Pan = 0f;
                break;
        }
        // A null clip grabs no source, so nothing leaves the pool.
        if (a_ClipToPlay != null)
        {
            E3CrappySoundManager.instance.GrabAudio().Play2D(a_ClipToPlay, a_Pan);
        }
    }

    public static void Play2DSound(AudioClip a_ClipToPlay, float a_Pan = 0f)
    {
        if (E3CrappySoundManager.m_LocalAudioListener)
        {
            E3CrappySoundManager.m_LocalAudioListener.enabled = true;
        }
        if (a_ClipToPlay != null)
        {
            E3CrappySoundManager.instance.GrabAudio().Play2D(a_ClipToPlay, a_Pan);
        }
    }

    public static void Play3DSound(AudioClip a_ClipToPlay, Transform a_AttachTarget)
    {
        if (E3CrappySoundManager.m_LocalAudioListener)
        {
            E3CrappySoundManager.m_LocalAudioListener.enabled = true;
        }
        if (a_ClipToPlay != null)
        {
            // Passes Vector3.zero as the position, so a null target plays the sound at the world
            // origin.
            E3CrappySoundManager.instance.GrabAudio().Play3D(a_ClipToPlay, Vector3.zero, a_AttachTarget);
        }
    }

    public static void Play3DSound(AudioClip a_ClipToPlay, Vector3 a_WorldPosition)
    {
        if (E3CrappySoundManager.m_LocalAudioListener)
        {
            E3CrappySoundManager.m_LocalAudioListener.enabled = true;
        }
        if (a_ClipToPlay != null)
        {
            E3CrappySoundManager.instance.GrabAudio().Play3D(a_ClipToPlay, a_WorldPosition, null);
        }
    }

    public static void Play3DSoundNoRepeat(AudioClip a_ClipToPlay, Vector3 a_WorldPosition)
    {
        // Compares only with the last clip given to this 3D variant. The same clip twice in a row
        // plays once, but A, B, A plays all three. A null clip is also remembered.
        if (a_ClipToPlay == E3CrappySoundManager.m_Last3DSound)
        {
            return;
        }
        E3CrappySoundManager.m_Last3DSound = a_ClipToPlay;
        if (E3CrappySoundManager.m_LocalAudioListener)
        {
            E3CrappySoundManager.m_LocalAudioListener.enabled = true;
        }
        if (a_ClipToPlay != null)
        {
            E3CrappySoundManager.instance.GrabAudio().Play3D(a_ClipToPlay, a_WorldPosition, null);
        }
    }

    public static void Play2DSoundNoRepeat(AudioClip a_ClipToPlay, float a_Pan = 0f, float a_Volume = 1f)
    {
        // Keeps its own last clip, separate from the 3D one, so the 2D repeat check never blocks a
        // 3D sound.
        if (a_ClipToPlay == E3CrappySoundManager.m_Last2DSound)
        {
            return;
        }
        E3CrappySoundManager.m_Last2DSound = a_ClipToPlay;
        if (E3CrappySoundManager.m_LocalAudioListener)
        {
            E3CrappySoundManager.m_LocalAudioListener.enabled = true;
        }
        if (a_ClipToPlay != null)
        {
            // Only this path passes a volume, which is multiplied on top of the settings and the
            // half-level 2D factor.
            E3CrappySoundManager.instance.GrabAudio().Play2D(a_ClipToPlay, a_Pan, a_Volume);
        }
    }

    private void OnLevelWasLoaded(int index)
    {
    }
}
#pragma warning restore 168
#pragma warning restore 219
