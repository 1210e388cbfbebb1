/*
 * Shows text in a message box that fades out and back in for each new message. A fading flag
 * serialises the coroutines. A message that arrives during a fade waits for it, then swaps the
 * text without fading out first. A message that arrives while the box is fully visible fades it
 * out before swapping the text.
 */
using UnityEngine;
using System.Collections;

public class MessageManager : MonoBehaviourSingleton<MessageManager>
{
    public TweenAlpha m_AlphaTween;
    public UIWidget m_MainWidget;
    public UILabel m_MessageLabel;

    private bool m_FadingTween = false;
    
    public void ShowMessage( string a_Message )
    {
        StartCoroutine(FadeOutBoxThenFadeIn( a_Message ) );
    }

    IEnumerator FadeOutBoxThenFadeIn( string a_Message )
    {
        if ( m_FadingTween )
        {
            while ( m_FadingTween )
            {
                yield return null;
            }
        }
        else if ( m_MainWidget.alpha == 1.0f )
        {
            m_FadingTween = true;

            m_AlphaTween.PlayReverse();

            yield return new WaitForSeconds( m_AlphaTween.duration );

            m_FadingTween = false;
        }

        m_MessageLabel.text = a_Message;

        m_FadingTween = true;

        m_AlphaTween.PlayForward();

        yield return new WaitForSeconds( m_AlphaTween.duration );

        m_FadingTween = false;
    }

    public void HideMessageBox()
    {
        m_AlphaTween.PlayReverse();
    }
}
