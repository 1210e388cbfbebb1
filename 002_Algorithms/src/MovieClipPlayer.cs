/*
 * Plays a movie texture with its audio, and deactivates itself and raises OnMovieFinished when the
 * movie stops or the user skips it. Start begins playback, and Update checks for input and
 * completion each frame.
 */
using System;
using MMT;
using UnityEngine;

public class MovieClipPlayer : MonoBehaviour
{
    public event Action OnMovieFinished;
    void OnMovieFinishedEvent()
    {
        if ( OnMovieFinished != null )
        {
            OnMovieFinished();
        }
    }

    public Renderer m_Renderer;
    public UITexture m_UITexture;
    public AudioSource m_AudioSource;

    public bool m_SkipVideoOnInput = true;
    
    MobileMovieTexture m_MovieTexture;
    public bool IsMovieFinished
    {
        get
        {
            // Also true when no movie texture was found, so the player then closes on its first
            // Update.
            return ( m_MovieTexture == null ) || ( !m_MovieTexture.IsPlaying );
        }
    }

    void Reset()
    {
        // Reset runs in the editor and only fills references that are still unassigned.
        this.GetComponentInChildrenIfNull( ref m_Renderer );
        this.GetComponentInChildrenIfNull( ref m_UITexture );
        this.GetComponentInChildrenIfNull( ref m_AudioSource );
    }
    
	// Use this for initialization
	void Awake()
    {
        this.GetComponentInChildrenIfNull( ref m_MovieTexture );
	}
	
	void Start()
    {
        if ( m_MovieTexture != null )
        {
            m_MovieTexture.Play();
        }

        if ( m_AudioSource != null )
        {
            m_AudioSource.Play();
        }
	}

    // Update is called once per frame
    void Update()
    {
        if(m_SkipVideoOnInput)
        {
            // Any touch, left mouse click or key press skips the movie.
            if(Input.touchCount>0) StopPlaying(); //User touched screen  
            else if(Input.GetMouseButtonDown(0)) StopPlaying(); //User clicked
            else if(Input.anyKeyDown) StopPlaying(); //User typed a key 
        }

        // Skipped when StopPlaying above has already finished the movie and deactivated the player.
        if ( IsMovieFinished && gameObject.activeSelf )
        {
            MovieJustFinished();
        }
    }

    void MovieJustFinished()
    {
        // Deactivating first makes the activeSelf check in Update fail, so the finished event is
        // raised once per playback.
        gameObject.SetActive( false );
        OnMovieFinishedEvent();
    }

    public void StopPlaying()
    {
        if(m_MovieTexture != null)
            m_MovieTexture.Stop();
        if(m_AudioSource != null)
            m_AudioSource.Stop();

        MovieJustFinished();
    }
}
