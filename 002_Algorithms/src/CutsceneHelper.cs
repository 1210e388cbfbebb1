using UnityEngine;
using System.Collections;

/// <summary>
/// Cutscene manager.
/// </summary>
public class CutsceneHelper : MonoBehaviour
{
	// Events
	private event System.Action m_OnCutsceneCompleteEvent;
	
	/// <summary>
	/// Camera animation for each part of the cutscene.
	/// </summary>
	[System.Serializable]
	public class CutsceneCameraAnimation
	{
		public Animation m_Animation;
		public Camera m_Camera;
		public float m_FieldOfView = 35;
	}
	
	/// <summary>
	/// The camera controller.
	/// </summary>
	public CameraControl m_CameraController;
	
	/// <summary>
	/// The cutscene camera animations.
	/// </summary>
	public CutsceneCameraAnimation[] m_CutsceneCameraAnimations;
	
	/// <summary>
	/// The cutscene prop animation.
	/// </summary>
	public Animation m_CutscenePropAnimation;
	
	/// <summary>
	/// The post cutscene resume delay.
	/// </summary>
	public float m_PostCutsceneResumeDelay = 1;
	
	/// <summary>
	/// Delay before cutscene skip is allowed.
	/// </summary>
	public float m_AllowCutsceneSkipDelay = 3;
	
	/// <summary>
	/// The skip cutscene label fade duration.
	/// </summary>
	public float m_SkipCutsceneLabelFadeDuration = 2;
	
	/// <summary>
	/// Whether the cutscene can be skipped or not.
	/// </summary>
	public bool m_AllowCutsceneSkip = true;
	
	/// <summary>
	/// Whether we are still in the intro cinematic.
	/// </summary>
	static public bool m_InIntroCinematic = false;
	
	/// <summary>
	/// The objects to disable during cutscene, for robustness...
	/// </summary>
	public GameObject[] m_DisableDuringCutscene;
	
	/// <summary>
	/// Whether to stop tower growth during cutscenes or not.
	/// </summary>
	public bool m_StopTowerGrowth;
	
	/// <summary>
	/// The book intro quad.
	/// </summary>
	public GameObject m_BookIntroQuad;
	
	/// <summary>
	/// The name of the music to end this cuscene with.
	/// </summary>
	public string m_MusicInvokeMethodOnEnd;
	
	/// <summary>
	/// The index of the music to play from music manager.
	/// </summary>
	public int m_MusicClipIndexOnEnd = -1;
	
	/// <summary>
	/// The music delay.
	/// </summary>
	public float m_MusicDelay = 1;
	
	/// <summary>
	/// The GUI manager.
	/// </summary>
	private GUIManager m_GUIManager;
	
	/// <summary>
	/// The coroutine for playing the cutscene.
	/// </summary>
	private Coroutine m_Coroutine_PlayCutscene;
	
	/// <summary>
	/// The coroutine for allowing cutscene skip.
	/// </summary>
	private Coroutine m_Coroutine_AllowCutsceneSkip;
	
	/// <summary>
	/// The objects to destroy when the cutscene is complete.
	/// </summary>
	private GameObject[] m_DestroyOnCutsceneComplete;
	
	/// <summary>
	/// Whether to accept cutscene skip input.
	/// </summary>
	private bool m_AcceptCutsceneSkipInput;
	
	/// <summary>
	/// Starts the cinematic.
	/// </summary>
	public void StartCinematic ( System.Action a_OnCompleteEvent, GameObject[] a_DestroyOnCutsceneComplete = null )
	{
		m_GUIManager = ScreenManager.m_Instance.getGUIManager( 0 );
		
		// Tween off the cinematic bars
		if ( BookManager.Instance == null )
		{
			m_GUIManager.TweenCinematicBars( true );
		}
		
		// Subscribe to the on cutscene complete event
		m_OnCutsceneCompleteEvent = a_OnCompleteEvent;
		m_DestroyOnCutsceneComplete = a_DestroyOnCutsceneComplete;
		
		// Start cutscene
		m_GUIManager.EnableHealthBars( false );
		m_InIntroCinematic = true;
		
		if ( m_DisableDuringCutscene != null )
		{
			for ( int i = 0; i < m_DisableDuringCutscene.Length; ++i )
			{
				if ( m_DisableDuringCutscene[i] != null )
				{
					m_DisableDuringCutscene[i].SetActive( false );
				}
			}
		}
		// EndCutscene is passed as the completion callback, so the natural end and a skip run the
		// same teardown path.
		m_Coroutine_PlayCutscene = StartCoroutine( Coroutine_PlayCutscene( EndCutscene ) );
		
		
		if ( m_AllowCutsceneSkip )
		{
			m_Coroutine_AllowCutsceneSkip = StartCoroutine( Coroutine_AllowCutsceneSkip( m_AllowCutsceneSkipDelay ) );
		}
		
		if ( BookManager.Instance != null )
		{
			BookManager.Instance.ShowBook( true, false, false, null );
		}
		
		if ( m_BookIntroQuad != null )
		{
			m_BookIntroQuad.SetActive( true );
		}
		
		ScreenManager.m_Instance.m_GlobalScreenGUI.m_InGameUIParent.SetActive( false );
	}
	
	/// <summary>
	/// Enables the skippage of the cutscene.
	/// </summary>
	private void EnableCutsceneSkip ()
	{
		m_AcceptCutsceneSkipInput = m_AllowCutsceneSkip;
	}
	
	/// <summary>
	/// Allows the player to skip the cutscene.
	/// </summary>
	private void SkipCutscene ()
	{
		if ( m_AllowCutsceneSkip && m_AcceptCutsceneSkipInput )
		{
			EndCutscene();
		}
	}
	
	/// <summary>
	/// Ends the cutscene.
	/// </summary>
	private void EndCutscene ()
	{
		// Bring the bars back
		if ( BookManager.Instance == null )
		{
			m_GUIManager.TweenCinematicBars( false );
		}
		
		m_InIntroCinematic = false;
		m_CameraController.InstantResetCamera();
		
		// Hide the book
		if ( BookManager.Instance != null )
		{
			BookManager.Instance.ShowBook( false, true, false, null );
		}
		
		// This goes through the error log, so it shows up even when only errors are being
		// reported.
		Debug.LogError( "[" + name + "] Cutscene Ended", gameObject );
		
		// Stop cutscene music and start default music
		LevelMusicManager.Instance.Stop();
		// The clip index must be set before the invoked music method runs after m_MusicDelay
		// seconds, since that method reads it.
		LevelMusicManager.Instance.m_ClipIndexVar = m_MusicClipIndexOnEnd;
		LevelMusicManager.Instance.Invoke( m_MusicInvokeMethodOnEnd, m_MusicDelay );
		
		if ( m_OnCutsceneCompleteEvent != null )
		{
			m_OnCutsceneCompleteEvent();
		}
		
		// Display UI
		m_GUIManager.EnableHealthBars( true );
		
		if ( m_DestroyOnCutsceneComplete != null )
		{
			for ( int i = 0; i < m_DestroyOnCutsceneComplete.Length; ++i )
			{
				Destroy( m_DestroyOnCutsceneComplete[i] );
			}
		}
		
		m_AcceptCutsceneSkipInput = false;
		
		if ( BookGUI.Instance != null )
		{
			BookGUI.Instance.m_SkipCutsceneLabel.alpha = 0;
		}
		
		// Stopping all coroutines here keeps a skipped cutscene from playing on and calling
		// EndCutscene a second time.
		StopAllCoroutines();
		m_Coroutine_AllowCutsceneSkip = null;
		m_Coroutine_PlayCutscene = null;
		
		// Re-enable objects
		if ( m_DisableDuringCutscene != null )
		{
			for ( int i = 0; i < m_DisableDuringCutscene.Length; ++i )
			{
				if ( m_DisableDuringCutscene[i] != null )
				{
					m_DisableDuringCutscene[i].SetActive( true );
				}
			}
		}
		
		if ( CampaignQuest.Instance != null )
		{
			CampaignQuest.Instance.m_PlayerHomeBuilding.gameObject.SetActive( true );
		}
		
		// A skip can land while a camera animation has the controller switched off, so it is
		// turned back on here.
		if ( !m_CameraController.gameObject.activeSelf )
		{
			m_CameraController.gameObject.SetActive( true );
		}
		
		if ( m_BookIntroQuad != null )
		{
			m_BookIntroQuad.SetActive( false );
		}
		
		ScreenManager.m_Instance.m_GlobalScreenGUI.m_InGameUIParent.SetActive( true );
	}
	
	/// <summary>
	/// A level left during its intro (quit from the pause) ends the intro with it.
	/// </summary>
	void OnDestroy ()
	{
		m_InIntroCinematic = false;
	}
	
	void Update ()
	{
		// Only let the user skip the cutscene once skipping is allowed
		if ( m_InIntroCinematic && m_AcceptCutsceneSkipInput )
		{
			// Any connected controller can skip; button 3 on any of them ends the cutscene.
			for ( int i = 0; i < m_GUIManager.m_PlayerUIManager.m_Controllers.Count; ++i )
			{
				if ( m_GUIManager.m_PlayerUIManager.m_Controllers[i].GetButtonDown( 3 ) )
				{
					SkipCutscene();
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the cutscene.
	/// </summary>
	private IEnumerator Coroutine_PlayCutscene ( System.Action a_OnCutsceneEndedEvent )
	{
		// Play prop
		if ( m_CutscenePropAnimation != null )
		{
			m_CutscenePropAnimation.transform.parent.gameObject.SetActive( true );
			m_CutscenePropAnimation.Play();
		}
		// The short wait gives the prop animation a head start before the first camera animation.
		yield return new WaitForSeconds( 0.5f );
		
		// Play all cutscene camera animations
		for ( int i = 0; i < m_CutsceneCameraAnimations.Length; ++i )
		{
			CutsceneCameraAnimation _CurrentCutsceneAnimation = m_CutsceneCameraAnimations[i];
			// Null entries are skipped, but a non-null entry must have its animation, clip and
			// camera set or this step will throw.
			if ( _CurrentCutsceneAnimation == null )
			{
				continue;
			}
			
			// Disable camera controller
			if ( m_CameraController.gameObject.activeSelf )
			{
				m_CameraController.gameObject.SetActive( false );
			}
			
			// Start the cutscene animation
			_CurrentCutsceneAnimation.m_Camera.fieldOfView = _CurrentCutsceneAnimation.m_FieldOfView;
			
			_CurrentCutsceneAnimation.m_Animation.gameObject.SetActive( true );
			_CurrentCutsceneAnimation.m_Animation.Play();
			// Each camera animation runs for exactly its clip length before the next one starts.
			yield return new WaitForSeconds( _CurrentCutsceneAnimation.m_Animation.clip.length );
			
			// End the cutscene animation
			_CurrentCutsceneAnimation.m_Animation.Stop();
			_CurrentCutsceneAnimation.m_Animation.gameObject.SetActive( false );
		}
		
		// Show the book again
		if ( BookManager.Instance != null )
		{
			BookManager.Instance.ShowBook( false, true, false, null );
		}
		
		m_CameraController.gameObject.SetActive( true );
		
		// The camera controller is active again before this delay, so the normal view shows
		// briefly before teardown.
		yield return new WaitForSeconds( m_PostCutsceneResumeDelay );
		
		// This is cleared before the callback because the callback stops all coroutines, including
		// this one.
		m_Coroutine_PlayCutscene = null;
		
		// Tell anything listening that the cutscene has finished playing
		if ( a_OnCutsceneEndedEvent != null )
		{
			a_OnCutsceneEndedEvent();
		}
	}
	
	/// <summary>
	/// Allows the cutscene skip after a delay.
	/// </summary>
	private IEnumerator Coroutine_AllowCutsceneSkip ( float a_Delay )
	{
		yield return new WaitForSeconds( a_Delay );
		
		EnableCutsceneSkip();
		
		if ( BookGUI.Instance != null )
		{
			UILabel _Label = BookGUI.Instance.m_SkipCutsceneLabel;
			
			float _Timer = 0;
			// With the default 2 second fade duration the rate is 0.5, so one full pulse of the
			// label takes 2 seconds; a duration of zero gives an infinite rate.
			float _FadeRate = 1 / m_SkipCutsceneLabelFadeDuration;
			
			while ( m_InIntroCinematic )
			{
				_Timer += Time.deltaTime * _FadeRate;
				
				// The timer is wrapped into 0 to 1 so the sine phase stays small however long the
				// cutscene runs.
				while ( _Timer > 1 )
				{
					--_Timer;
				}
				
				// The sine is remapped from -1 to 1 into an alpha of 0 to 1, starting at half
				// opacity.
				_Label.alpha = Mathf.Sin( _Timer * Mathf.PI * 2 ) * 0.5f + 0.5f;
				
				yield return null;
			}
			
			_Label.alpha = 0;
		}
		
		m_Coroutine_AllowCutsceneSkip = null;
		// Once the cinematic ends, skip input is refused again so a later button press does
		// nothing.
		m_AcceptCutsceneSkipInput = false;
	}
}
