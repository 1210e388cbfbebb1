using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Object oriented class to specify instructional video data.
/// </summary>
[Serializable]
public class VideoDetails
{
    public AudioClip m_AudioClip;
    public string m_MovieStreamingAssetsName;
}

/// <summary>
/// Plays the tutorial details; the trailer details are not used here.
/// </summary>
[RequireComponent(typeof(AudioSource))]
/// <summary>
/// A MonoBehaviour that plays an instructional video within the game.
/// </summary>
public class VideoPlayer : MonoBehaviour
{
    #region Variables (public)
    /// <summary>
    /// The VideoDetails for the Tutorial video file.
    /// </summary>
    public VideoDetails m_TutorialVideoDetails;

    /// <summary>
    /// The VideoDetails for the Trailer video file.
    /// </summary>
    public VideoDetails m_TrailerVideoDetails;

    /// <summary>
    /// The UITexture to render the video to.
    /// </summary>
    public UITexture m_UITexture;

    /// <summary>
    /// The AudioSource to play the video's audio from.
    /// </summary>
    public AudioSource m_AudioSource;
    #endregion

    #region Private Variables

    private System.Action m_FinishedPlayingCallback;
    private bool m_IsPlaying;
    private bool m_ShouldUpdatePlugin;
    private bool m_JustFinishedPlaying;
    private bool m_AnyKeyDown;
    #endregion

    #region Unity Functions
    private void Reset()
    {
        this.GetComponentIfNull<AudioSource>(ref m_AudioSource);
        this.GetComponentInChildrenIfNull<UITexture>(ref m_UITexture);
    }

    /// <summary>
    /// Hidden until playback; m_UITexture must be assigned.
    /// </summary>
    private void Awake()
    {
        m_UITexture.gameObject.SetActive(false);
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// Plays a movie from StreamingAssets.
    /// </summary>
    /// <param name="a_Callback">Action to invoke when the movie is finished playing.</param>
    public void PlayMovie(System.Action a_Callback)
    {
        m_FinishedPlayingCallback = a_Callback;
        StartCoroutine(PlayMovieCoroutine(m_TutorialVideoDetails));
    }
    #endregion

    #region Private Functions
    /// <summary>
    /// Waits a frame, stops any audio, hides the texture, then calls the callback once.
    /// </summary>
    private IEnumerator PlayMovieCoroutine(VideoDetails a_VideoToPlay)
    {
        yield return null;

        if (m_AudioSource.clip != null)
        {
            m_AudioSource.Stop();
        }
        m_UITexture.gameObject.SetActive(false);

        if (m_FinishedPlayingCallback != null)
        {
            m_FinishedPlayingCallback();
        }
    }
    #endregion
}
