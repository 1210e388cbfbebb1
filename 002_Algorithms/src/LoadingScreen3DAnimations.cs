/*
 * Plays a randomly chosen 3D intro animation when the loading screen opens, and its matching outro
 * when it closes. OnEnable drops null entries and hides every animation object. PlayAnimationIntro
 * picks one, shows and plays it, and blocks blank-scene load activation for the length of the
 * clip. PlayAnimationOutro plays the outro on the same object, and a coroutine hides it once that
 * clip ends. The selected index links the two calls, so an outro needs a prior intro and a second
 * intro waits for the outro.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingScreen3DAnimations : MonoBehaviour
{
    [SerializeField]
    private List< Animation > m_AnimationsToChooseFrom = new List<Animation>();
    
    private string m_IntroAnimationName = "open";
    private string m_OutroAnimationName = "close";

    /// <summary>
    /// -1 means no animation is selected; any other value is an index into the list.
    /// </summary>
    private int m_CurrentlySelectedAnimation = -1;
    
    /// <summary>
    /// Static, so the flag is shared by every instance.
    /// </summary>
    private static bool m_IsShowingAnimation = false;
    public static bool IsShowingAnimation
    {
        get
        {
            return m_IsShowingAnimation;
        }
    }

    private void OnEnable()
    {
        // remove any nulls before continuing on!
        for ( int i = ( m_AnimationsToChooseFrom.Count - 1 ); i >= 0; --i )
        {
            if ( m_AnimationsToChooseFrom[ i ] == null )
            {
                m_AnimationsToChooseFrom.RemoveAt( i );
            }
        }
        
        // make sure nothing has leaked through from last time!
        HideAllAnimations();
    }
    
    private void HideAllAnimations()
    {
        m_IsShowingAnimation = false;
        
        for ( int i = ( m_AnimationsToChooseFrom.Count - 1 ); i >= 0; --i )
        {
            m_AnimationsToChooseFrom[ i ].gameObject.SetActive( false );
        }
    }
    
    public void PlayAnimationIntro()
    {
        // make sure we're not trying to play multiple animations at once!
        if ( m_CurrentlySelectedAnimation == -1 )
        {
            if ( m_AnimationsToChooseFrom.Count > 0 )
            {
                try
                {
                    // randomly pick an animation to play
                    m_CurrentlySelectedAnimation = UnityEngine.Random.Range( 0, m_AnimationsToChooseFrom.Count );
                    
                    // show it
                    m_AnimationsToChooseFrom[ m_CurrentlySelectedAnimation ].gameObject.SetActive( true );
                    
                    // play it
                    m_AnimationsToChooseFrom[ m_CurrentlySelectedAnimation ].Play( m_IntroAnimationName );
                    m_IsShowingAnimation = true;
                    
                    // Scene activation stays blocked for the length of the intro clip, then the
                    // delayed call releases it.
                    JALVIBEXApplication.BlockBlankSceneLoadActivation = true;
                    HelperFunctions.CallFunctionDelayedTime( delegate() { 
                            
                                JALVIBEXApplication.BlockBlankSceneLoadActivation = false; 
                                
                            }, m_AnimationsToChooseFrom[ m_CurrentlySelectedAnimation ].GetClip( m_IntroAnimationName ).length );
                }
                catch
                {
                    JALVIBEXApplication.BlockBlankSceneLoadActivation = false;
                    
                    HideAllAnimations();
                }
            }
            else
            {
                Debug.LogWarning( "No animations to choose from!" );
            }
        }
        else
        {
            Debug.Log( "Already playing an animation intro!" );
        }
    }
    
    public void PlayAnimationOutro()
    {
        // make sure we have an intro animation before playing an outro!
        if ( m_CurrentlySelectedAnimation != -1 )
        {
            try
            {
                // play it
                m_AnimationsToChooseFrom[ m_CurrentlySelectedAnimation ].Play( m_OutroAnimationName );
                
                StartCoroutine( DisableAnimationDelayed( m_AnimationsToChooseFrom[ m_CurrentlySelectedAnimation ] ) );
            }
            catch
            {
                HideAllAnimations();
            }
            
            // Cleared whether or not the outro succeeded, so the next intro can play.
            m_CurrentlySelectedAnimation = -1;
        }
        else
        {
            Debug.Log( "no intro played, can't play a matching outro!" );
        }
    }
    
    IEnumerator DisableAnimationDelayed( Animation a_Animation )
    {
        if ( a_Animation != null )
        {
            yield return new WaitForSeconds( a_Animation.GetClip( m_OutroAnimationName ).length );
            
            m_IsShowingAnimation = false;
            
            // Checked again after the wait because the object may have been destroyed in the
            // meantime.
            if ( a_Animation != null )
            {
                a_Animation.gameObject.SetActive( false );
            }
        }
    }
}
