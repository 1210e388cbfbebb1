/*
 * Animates one node's icon between highlighted, normal, dimmed and hidden looks. Each Show or Hide
 * call sets which sprite parts are active, then tweens scale and widget alpha with a smooth step.
 * Before tweening, it waits a number of frames that grows with the node's distance from the
 * selected node. The distance also shrinks the target scale, so farther nodes end up smaller. Only
 * one tween runs at a time; a new call stops the old one and starts from the scale and alpha
 * already reached.
 */
using UnityEngine;
using System.Collections;

public class TechTreeUIElement_Icon : TechTreeUIElement
{
    public UIWidget m_refWidget = null;
    public TechTreeNode m_TechTreeNode = null;
    public UISprite m_refConnectorArrow = null;
    public Transform m_tScalingRoot = null;

    public UISprite m_refBackground = null;
    public UILabel m_refName = null;
    public UISprite m_refIcon = null;
    public UISprite m_refHighlght = null;

    private Coroutine m_TweenCoroutine = null;
    private System.Action m_OnTweenCompleteEvent = null;

    /// <summary>
    /// Tracks the applied scale so an interrupted tween can continue from it.
    /// </summary>
    private float m_fCurrentScale = 1.0f;

    #region Initialisation

    void Start()
    {
        // Icons start at minimum scale and fully transparent until a node state call shows them.
        m_fCurrentScale = m_refSettingsComponent.m_fIconScale_Min;
        SetScale();
        SetAlpha(0f);
    }
    #endregion

    #region Appearance Methods

    [ContextMenu("Show: Highlight")]
    public void ShowAsHighlight(int a_iScaleFactor)
    {
        SetIconState(true);
        SetHighlightState(true);
        TweenToAppearance(a_iScaleFactor, m_refSettingsComponent.m_fIconAlpha_Max);
    }

    [ContextMenu("Show: Normal")]
    public void ShowAsNormal(int a_iScaleFactor)
    {
        SetIconState(true);
        SetHighlightState(false);
        TweenToAppearance(a_iScaleFactor, m_refSettingsComponent.m_fIconAlpha_Max);
    }

    [ContextMenu("Show: Dim")]
    public void ShowAsDim(int a_iScaleFactor)
    {
        SetIconState(true);
        SetHighlightState(false);
        TweenToAppearance(a_iScaleFactor, m_refSettingsComponent.m_fIconAlpha_Min);
    }

    [ContextMenu("Show: Hide")]
    public void Hide(int a_iScaleFactor)
    {
        TweenToAppearance(a_iScaleFactor, 0.0f);
    }

    private void SetIconState(bool a_bState)
    {
        if (m_refBackground != null)
        {
            if (m_refBackground.gameObject.activeSelf != a_bState)
                m_refBackground.gameObject.SetActive(a_bState);
        }

        if (m_refIcon != null)
        {
            if (m_refIcon.gameObject.activeSelf != a_bState)
                m_refIcon.gameObject.SetActive(a_bState);
        }

        if (m_refConnectorArrow != null)
        {
            if (m_refConnectorArrow.gameObject.activeSelf != a_bState)
                m_refConnectorArrow.gameObject.SetActive(a_bState);
        }

        if (m_refName != null)
        {
            if (m_refName.gameObject.activeSelf != a_bState)
                m_refName.gameObject.SetActive(a_bState);
        }

        if (a_bState == false)
            SetHighlightState(false);
    }

    private void SetHighlightState(bool a_bState)
    {
        if (m_refHighlght != null)
        {
            if (m_refHighlght.gameObject.activeSelf != a_bState)
                m_refHighlght.gameObject.SetActive(a_bState);
        }
    }

    private void SetScale()
    {
        m_tScalingRoot.localScale = Vector3.one * m_fCurrentScale;
    }

    private void SetAlpha(float a_fValue)
    {
        m_refWidget.alpha = a_fValue;
    }
    #endregion

    #region Appearance Tweening

    private void TweenToAppearance(int a_iScaleFactor, float a_fAlpha, System.Action a_cbEvent = null)
    {
        if(m_TweenCoroutine != null)
        {
            StopCoroutine(m_TweenCoroutine);
            m_OnTweenCompleteEvent = null;
        }

        m_OnTweenCompleteEvent = a_cbEvent;
        m_TweenCoroutine = StartCoroutine(Coroutine_TweenToAppearance(a_iScaleFactor, a_fAlpha));
    }

    /// <summary>
    /// Scale shrinks by one step per hop from the selected node, clamped between the min and max
    /// scale. For example, with max 1, step 0.1 and min 0.6, distance 0 gives 1, distance 2 gives
    /// 0.8, and distance 5 gives 0.5, which is clamped to 0.6.
    /// </summary>
    private float CalculateTargetScale(int a_iScaleFactor)
    {
        return Mathf.Clamp(m_refSettingsComponent.m_fIconScale_Max - (a_iScaleFactor * m_refSettingsComponent.m_fIconScale_StepDelta), m_refSettingsComponent.m_fIconScale_Min, m_refSettingsComponent.m_fIconScale_Max);
    }

    IEnumerator Coroutine_TweenToAppearance(int a_iScaleFactor, float a_fTargetAlpha)
    {
        float fStartScale = m_fCurrentScale;
        float fEndScale = CalculateTargetScale(a_iScaleFactor);
        float fStartAlpha = m_refWidget.alpha;
        float fEndAlpha = a_fTargetAlpha;

        float fTweenSpeed = 1.0f / m_refSettingsComponent.m_fIconTweenDuration;

        float fLerpPoint = 0.0f;

        // The start delay in frames is the distance times the propagation factor; for example,
        // distance 3 with factor 2 waits 6 frames, so changes ripple outward from the selected
        // node.
        if (m_refSettingsComponent.m_iIconUpdatePropogationFactor > 0)
        {
            for (int i = 0; i < a_iScaleFactor * m_refSettingsComponent.m_iIconUpdatePropogationFactor; ++i)
                yield return null;
        }

        // Same smooth step as the panel fade: the loop runs at least one frame, and then the exact
        // end values are applied.
        do
        {
            fLerpPoint += Time.deltaTime * fTweenSpeed;

            // smooth step
            float fVal = fLerpPoint * fLerpPoint * (3 - 2 * fLerpPoint);
            fVal = Mathf.Clamp01(fVal);

            m_fCurrentScale = Mathf.Lerp(fStartScale, fEndScale, fVal);
            float fCurrentAlpha = Mathf.Lerp(fStartAlpha, fEndAlpha, fVal);

            SetScale();
            SetAlpha(fCurrentAlpha);

            yield return null;
        }
        while (fLerpPoint <= 1.0f);

        // ensure final value is correct
        m_fCurrentScale = fEndScale;
        SetScale();
        SetAlpha(fEndAlpha);

        if (m_OnTweenCompleteEvent != null)
            m_OnTweenCompleteEvent();

        m_OnTweenCompleteEvent = null;
        m_TweenCoroutine = null;
    }

    #endregion    
}
