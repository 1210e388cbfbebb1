/*
 * Controls one race's tech tree panel: where it is placed, which node it opens at, and the fade of
 * its background. Initialise must run first, since it positions the root and stores the manager
 * whose fade duration the tween reads. Open acts only while no node is selected, then fades in.
 * Close shuts the tree, clears the selection and deactivates the root once the fade-out ends. Only
 * one fade coroutine runs at a time.
 */
using UnityEngine;
using System.Collections;

public class TechTree : MonoBehaviour
{
    [HideInInspector]
    public TechTreeManager m_refTechTreeManager { get; private set; }

    public GameObject m_goRoot = null;
    public UIWidget m_refBackgroundWidget = null;
    public TechTreeUIElement_Settings m_refSettings = null;
    public TechTreeUIElement_PanTweener m_refPanComponent = null;
    public Race.RaceType m_eRace;

    public TechTreeNode_Root m_refRootNode = null;
    [HideInInspector] public TechTreeNode m_refSelectedNode = null;

    private Coroutine m_AlphaTweenCoroutine = null;

    private Vector3 m_vDefaultRootPosition = Vector3.zero;

    private event System.Action m_cbOnTweenComplete = null;

    private void Start()
    {
        m_vDefaultRootPosition = m_goRoot.transform.localPosition;
    }

    public void Initialise( TechTreeManager a_refManager )
    {
        if ( m_goRoot.activeSelf == false )
        {
            m_goRoot.SetActive( true );
        }

        m_vDefaultRootPosition = m_goRoot.transform.localPosition;

        if ( ScreenManager.m_Instance != null )
        {
             // If no screen's GUI owns this manager, the index stays 0 and the tree is placed as
             // for an even screen.
             int iScreenID = 0;
             for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; ++i)
             {
                 if (ScreenManager.m_Instance.m_Screens[i].m_GUIScreen.TechTreeInstance == a_refManager)
                 {
                     iScreenID = i;
                     break;
                 }
             }

             // Exactly two screens use -70/-170 with -100 as the Remap targets, and any other
             // count uses -170/-370 with -200. Even and odd screens take different first values,
             // and without a ScreenManager the targets are -250 and -200.
             if (ScreenManager.m_Instance != null && ScreenManager.m_Instance.m_Screens != null && ScreenManager.m_Instance.m_Screens.Count == 2)
             {
                 if (iScreenID % 2 == 0)
                 {
                     m_goRoot.transform.localPosition = new Vector3( HelperFunctions.GetDisplayAreaRatio().Remap( 0.9f, 1.0f, -70.0f, -100.0f ), 0.0f, 0.0f );
                 }
                 else
                 {
                     m_goRoot.transform.localPosition = new Vector3(HelperFunctions.GetDisplayAreaRatio().Remap(0.9f, 1.0f, -170.0f, -100.0f), 0.0f, 0.0f);
                 }
             }
             else
             {
                 if (iScreenID % 2 == 0)
                 {
                     m_goRoot.transform.localPosition = new Vector3(HelperFunctions.GetDisplayAreaRatio().Remap(0.9f, 1.0f, -170.0f, -200.0f), 0.0f, 0.0f);
                 }
                 else
                 {
                     m_goRoot.transform.localPosition = new Vector3(HelperFunctions.GetDisplayAreaRatio().Remap(0.9f, 1.0f, -370.0f, -200.0f), 0.0f, 0.0f);
                 }
             }
        }
        else
        {
            m_goRoot.transform.localPosition = new Vector3(HelperFunctions.GetDisplayAreaRatio().Remap(0.9f, 1.0f, -250.0f, -200.0f), 0.0f, 0.0f);
        }

        m_refTechTreeManager = a_refManager;
 
        m_refRootNode.Initialise();
    }

    public void Open( TowerType a_eTechType = TowerType.eInvalid )
    {
        if ( m_goRoot.activeSelf == false )
        {
            m_goRoot.SetActive( true );
        }

        if ( m_refSelectedNode == null )
        {
            if ( m_refRootNode.gameObject.activeSelf == false )
            {
                m_refRootNode.gameObject.SetActive( true );
            }

            TechTreeNode refNodeToOpen = m_refRootNode.SearchTreeForUnitType( a_eTechType );

            if ( refNodeToOpen == null )
            {
                refNodeToOpen = m_refRootNode;
            }

            refNodeToOpen.Open();

            TweenIn();
		}
    }

    public void Close()
    {
        m_refRootNode.Close();
        m_refSelectedNode = null;

        // Deactivation waits for the callback so the panel stays visible while it fades. An Open
        // during the fade replaces this callback, and the root then stays active.
        TweenOut( () =>
        {
            if ( m_goRoot.activeSelf == true )
            {
                m_goRoot.SetActive( false );
            }
        } );
    }

    private void SetAlpha( float a_fValue )
    {
        m_refBackgroundWidget.alpha = a_fValue;
    }

    private void TweenIn( System.Action a_cbOnTweenComplete = null )
    {
        // Stopping the running fade keeps two coroutines from writing alpha at once, and the new
        // fade starts from the current alpha.
        if ( m_AlphaTweenCoroutine != null )
        {
            StopCoroutine( m_AlphaTweenCoroutine );
        }

        this.m_cbOnTweenComplete = a_cbOnTweenComplete;
        m_AlphaTweenCoroutine = StartCoroutine( Coroutine_TweenAlpha( 1.0f ) );
    }

    private void TweenOut( System.Action a_cbOnTweenComplete = null )
    {
        if ( m_AlphaTweenCoroutine != null )
        {
            StopCoroutine( m_AlphaTweenCoroutine );
        }

        this.m_cbOnTweenComplete = a_cbOnTweenComplete;
        m_AlphaTweenCoroutine = StartCoroutine( Coroutine_TweenAlpha( 0.0f ) );
    }

    private IEnumerator Coroutine_TweenAlpha( float a_fTargetAlpha )
    {
        float fStartAlpha = m_refBackgroundWidget.alpha;
        float fEndAlpha = a_fTargetAlpha;
        // A zero duration gives an infinite speed, so the loop ends after one frame and the final
        // SetAlpha applies the target.
        float fTweenSpeed = 1.0f / m_refTechTreeManager.m_PanelAlphaFadeDuration;
        float fLerpPoint = 0.0f;

        do
        {
            fLerpPoint += Time.deltaTime * fTweenSpeed;

            // Smoothstep easing, 3t² - 2t³: t = 0.25 gives 0.15625 and t = 0.5 gives 0.5, so alpha
            // changes slowly near both ends.
            float fVal = fLerpPoint * fLerpPoint * ( 3.0f - 2.0f * fLerpPoint );
            fVal = Mathf.Clamp01( fVal );

            float fCurrentAlpha = Mathf.Lerp( fStartAlpha, fEndAlpha, fVal );

            SetAlpha( fCurrentAlpha );

            yield return null;

        } while ( fLerpPoint <= 1.0f );

        // The loop stops only once t passes 1, where the cubic falls back below 1 (t = 1.1 gives
        // 0.968), so the end alpha is set exactly here.
        SetAlpha( fEndAlpha );

        // Clearing the handle means a later TweenIn or TweenOut won't try to stop this finished
        // coroutine.
        m_AlphaTweenCoroutine = null;

        if ( m_cbOnTweenComplete != null )
        {
            m_cbOnTweenComplete();
        }

        m_cbOnTweenComplete = null;
    }
}
