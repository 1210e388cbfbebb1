using System;
using System.Collections;
using UnityEngine;

public class JALVIBEXApplicationHelper : MonoBehaviourSingleton<JALVIBEXApplicationHelper>
{
    private Coroutine m_DelayedLoadLevelThroughBlankCoroutine;

    public float m_FadeDuration = 1.0f;

    public void FadeScreenAndLoadLevelThroughBlank( string a_Name, Action a_PostLoadCallback = null, Action a_PreLoadCallback = null, UIWidget a_refUIBlockerWidget = null )
    {
        if ( m_DelayedLoadLevelThroughBlankCoroutine != null )
        {
            this.StopCoroutine( m_DelayedLoadLevelThroughBlankCoroutine );
        }

        m_DelayedLoadLevelThroughBlankCoroutine = this.StartCoroutine(Coroutine_FadeScreenAndLoadLevelThroughBlank(a_Name, a_PostLoadCallback, a_PreLoadCallback, a_refUIBlockerWidget));
    }
    
    private void SetBlockerAlpha( UIWidget a_UIBlockerWidget, float a_fValue )
    {
        if ( a_UIBlockerWidget == null )
        {
            return;
        }

        a_UIBlockerWidget.alpha = Mathf.Clamp01( a_fValue );
    }


    private void SetUIBlockerState( UIWidget a_UIBlockerWidget, bool a_bState )
    {
        if ( a_UIBlockerWidget == null )
        {
            return;
        }

        a_UIBlockerWidget.gameObject.SetActive( a_bState );

        this.SetBlockerAlpha( a_UIBlockerWidget, a_bState ? 0.01f : 0.0f );
    }


    private IEnumerator Coroutine_FadeScreenAndLoadLevelThroughBlank( string a_Name, Action a_PostLoadCallback = null, Action a_PreLoadCallback = null, UIWidget a_UIBlockerWidget = null )
    {
        this.SetUIBlockerState( a_UIBlockerWidget, true );

        float fStartValue = 0.0f;
        float fEndValue = 1.0f;
        float fTweenSpeed = 1.0f / m_FadeDuration;


        float fLerpPoint = 0.0f;
        do
        {
            fLerpPoint += Time.deltaTime * fTweenSpeed;

            float fVal = ( fLerpPoint * fLerpPoint * ( 3.0f - 2.0f * fLerpPoint ) );
            fVal = Mathf.Clamp01( fVal );

            float fCurrentAlpha = Mathf.Lerp( fStartValue, fEndValue, fVal );
            this.SetBlockerAlpha( a_UIBlockerWidget, fCurrentAlpha );

            yield return null;
        }
        while ( fLerpPoint <= 1.0f );

        this.SetBlockerAlpha( a_UIBlockerWidget, fEndValue );

        yield return new WaitForSeconds( 0.2f );

        m_DelayedLoadLevelThroughBlankCoroutine = null;

        if ( a_PreLoadCallback != null )
        {
            a_PreLoadCallback();
        }

#if UNITY_EDITOR
        Debug.Log( "LOADING LEVEL~!!!!" );
#endif
        JALVIBEXApplication.LoadLevelThroughBlank( a_Name, a_PostLoadCallback );
    }
}
