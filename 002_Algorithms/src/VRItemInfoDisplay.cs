/*
 * A look-driven item info panel. ShowInfo fills the labels, hides the listed 3D objects, turns the
 * panel to the head's yaw and starts FadeInUI. FadeInUI fades the panel in while moving a display
 * copy of the item from the looked-at object's spot to its own. While the pointer stays on the
 * close sprite, Update fills that sprite, and once it is full FadeOutUI reverses the motion, swaps
 * the original object back and hides the UI. The static m_BlockAllVRSelections stays true from
 * ShowInfo until the end of the fade-out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VRItemInfoDisplay : MonoBehaviour
{
    public Transform m_GoogleCardboardHeadTransform;
    public Transform m_MyRootTransform;
    public GameObject m_UICameraToEnable;
    public UIPanel m_PanelRoot;
    public UILabel m_LabelName;
    public UILabel m_LabelDescription;
    public bool m_IsPointerOver = false;
    public float m_PointerOverTime = 0.0f;
    public UISprite m_CloseSprite;
    private bool m_FadingOutUI = false;
    public float m_CloseLookDuration = 1.0f;
    public float m_FadeInDuration = 1.0f;

    /// <summary>
    /// Static, so one open display blocks selections for every instance until its fade-out
    /// finishes.
    /// </summary>
    public static bool m_BlockAllVRSelections = false;

    private DisplayItemInfoOnLook m_DisplayItemInfo;
    public GameObject[] m_3DObjectsToDisable;

    /// <summary>
    /// Starts hidden; FadeInUI turns the camera and panel on.
    /// </summary>
    void Awake()
    {
        m_UICameraToEnable.SetActive(false);
        m_PanelRoot.gameObject.SetActive(false);
    }

    void Update()
    {
        // All pointer timing is frozen while the fade-out runs.
        if (m_FadingOutUI)
            return;

        // Example: with m_CloseLookDuration 1, looking for 0.5 s fills the sprite halfway. At 1 s
        // the fade-out starts. FadeOutUI sets m_FadingOutUI in its first statement, so only one
        // fade-out can start.
        if (m_IsPointerOver)
        {
            m_PointerOverTime += Time.deltaTime;
            float _Amount = Mathf.Clamp01(m_PointerOverTime / m_CloseLookDuration);
            m_CloseSprite.fillAmount = _Amount;

            if (_Amount >= 1.0f &&
                !m_FadingOutUI)
            {
                StartCoroutine(FadeOutUI());
            }
        }
        else if (m_PointerOverTime >= 0)
        {
            m_PointerOverTime -= Time.deltaTime;
            float _Amount = Mathf.Clamp01(m_PointerOverTime / m_CloseLookDuration);
            m_CloseSprite.fillAmount = _Amount;
        }
    }

    public void SetTextInfo(string a_Name, string a_Description)
    {
        m_LabelName.text = a_Name;
        m_LabelDescription.text = a_Description;
    }

    public void ShowInfo(string a_Name, string a_Description, DisplayItemInfoOnLook a_DisplayItemInfo)
    {
        for (int i = 0; i < m_3DObjectsToDisable.Length; ++i)
        {
            if (m_3DObjectsToDisable[i] != null)
                m_3DObjectsToDisable[i].SetActive(false);
        }

        // Both fade coroutines read this object's two 3D objects, so it must be set before
        // FadeInUI starts.
        m_DisplayItemInfo = a_DisplayItemInfo;

        m_BlockAllVRSelections = true;

        m_CloseSprite.fillAmount = 0.0f;

        // Only the yaw is copied from the head, so the panel turns to face the horizontal look
        // direction while the root keeps its own pitch and roll.
        Vector3 _Rotation = m_MyRootTransform.localEulerAngles;
        _Rotation.y = m_GoogleCardboardHeadTransform.localEulerAngles.y;
        m_MyRootTransform.localEulerAngles = _Rotation;

        SetTextInfo(a_Name, a_Description);
        StartCoroutine(FadeInUI());
    }

    private IEnumerator FadeInUI()
    {
        float _TimeElapsed = 0.0f;
        float _PercentComplete = 0.0f;

        m_UICameraToEnable.SetActive(true);
        m_PanelRoot.alpha = 0; // Start from black
        m_PanelRoot.gameObject.SetActive(true);

        // Swap the meshes over, so fade in shows the correct object and its actual scale
        Vector3 _StartPosition = m_DisplayItemInfo.m_My3DObject.transform.position;
        Vector3 _StartScale = m_DisplayItemInfo.m_My3DObject.transform.localScale;
        Vector3 _EndPosition = m_DisplayItemInfo.m_3DObjectToEnable.transform.position;
        Vector3 _EndScale = m_DisplayItemInfo.m_3DObjectToEnable.transform.localScale;
        m_DisplayItemInfo.m_3DObjectToEnable.transform.localScale = Vector3.zero;
        m_DisplayItemInfo.m_3DObjectToEnable.SetActive(true);
        Animation _FromAnimation = m_DisplayItemInfo.m_My3DObject.GetComponent<Animation>();
        Animation _ToAnimation = m_DisplayItemInfo.m_3DObjectToEnable.GetComponent<Animation>();
        // Copies normalized playback time so the swapped-in copy continues the animation from the
        // same point. Both objects need an Animation component with a clip.
        _ToAnimation[_ToAnimation.clip.name].normalizedTime = _FromAnimation[_FromAnimation.clip.name].normalizedTime;

        // The holder is parented under the original object's parent and zeroed, then moved back
        // under its own parent at its saved world position. The net result is that the holder
        // takes the target parent's world rotation while keeping its position.
        Transform _3DObjectHolder = m_DisplayItemInfo.m_3DObjectToEnable.transform.parent;
        Transform _OriginalParent = _3DObjectHolder.parent;
        Transform _TargetParent = m_DisplayItemInfo.m_My3DObject.transform.parent;
        Vector3 _3DObjectHolderPosition = _3DObjectHolder.transform.position;
        _3DObjectHolder.parent = _TargetParent;
        _3DObjectHolder.localPosition = Vector3.zero;
        _3DObjectHolder.localRotation = Quaternion.identity;
        _3DObjectHolder.parent = _OriginalParent;
        _3DObjectHolder.position = _3DObjectHolderPosition;

        // The copy starts exactly where the original is, at the original's scale, and the original
        // is then hidden, so the swap is not visible.
        m_DisplayItemInfo.m_3DObjectToEnable.transform.position = _StartPosition;
        m_DisplayItemInfo.m_3DObjectToEnable.transform.localScale = _StartScale;

        m_DisplayItemInfo.m_My3DObject.SetActive(false);

        while (_TimeElapsed < m_FadeInDuration)
        {
            _TimeElapsed += Time.deltaTime;
            // Mathf.Lerp clamps its third argument to 0..1, so this equals m_FadeInDuration times
            // the elapsed time capped at 1. Example: with duration 1, 0.25 s in gives 0.25.
            _PercentComplete = Mathf.Lerp(0, m_FadeInDuration, _TimeElapsed);

            m_PanelRoot.alpha = _PercentComplete;
            m_DisplayItemInfo.m_3DObjectToEnable.transform.position = Vector3.Lerp(_StartPosition, _EndPosition, _PercentComplete);
            m_DisplayItemInfo.m_3DObjectToEnable.transform.localScale = Vector3.Lerp(_StartScale, _EndScale, _PercentComplete);
            yield return null;
        }

        // The final values are snapped because the last frame's step may stop short of the end.
        m_DisplayItemInfo.m_3DObjectToEnable.transform.position = _EndPosition;
        m_DisplayItemInfo.m_3DObjectToEnable.transform.localScale = _EndScale;
        m_PanelRoot.alpha = 1;
    }

    /// <summary>
    /// Runs for m_FadeInDuration, the same length as the fade-in.
    /// </summary>
    private IEnumerator FadeOutUI()
    {
        m_FadingOutUI = true;

        float _TimeElapsed = 0.0f;
        float _PercentComplete = 0.0f;

        m_PanelRoot.alpha = 1;
        m_PanelRoot.gameObject.SetActive(true);

        // Swap 3D object out

        Vector3 _StartPosition = m_DisplayItemInfo.m_3DObjectToEnable.transform.position;
        Vector3 _StartScale = m_DisplayItemInfo.m_3DObjectToEnable.transform.localScale;
        Vector3 _EndPosition = m_DisplayItemInfo.m_My3DObject.transform.position;
        Vector3 _EndScale = m_DisplayItemInfo.m_My3DObject.transform.localScale;

        while (_TimeElapsed < m_FadeInDuration)
        {
            _TimeElapsed += Time.deltaTime;
            _PercentComplete = Mathf.Lerp(0, m_FadeInDuration, _TimeElapsed);

            m_PanelRoot.alpha = 1.0f - _PercentComplete;
            m_DisplayItemInfo.m_3DObjectToEnable.transform.position = Vector3.Lerp(_StartPosition, _EndPosition, _PercentComplete);
            m_DisplayItemInfo.m_3DObjectToEnable.transform.localScale = Vector3.Lerp(_StartScale, _EndScale, _PercentComplete);
            yield return null;
        }

        // The original is re-shown with the copy's animation time. The copy is then hidden and put
        // back at the pose it had on screen.
        m_DisplayItemInfo.m_My3DObject.SetActive(true);
        Animation _FromAnimation = m_DisplayItemInfo.m_3DObjectToEnable.GetComponent<Animation>();
        Animation _ToAnimation = m_DisplayItemInfo.m_My3DObject.GetComponent<Animation>();
        _ToAnimation[_ToAnimation.clip.name].normalizedTime = _FromAnimation[_FromAnimation.clip.name].normalizedTime;
        m_DisplayItemInfo.m_3DObjectToEnable.SetActive(false);
        m_DisplayItemInfo.m_3DObjectToEnable.transform.position = _StartPosition;
        m_DisplayItemInfo.m_3DObjectToEnable.transform.localScale = _StartScale;

        m_UICameraToEnable.SetActive(false);
        m_PanelRoot.alpha = 0.0f;
        m_PanelRoot.gameObject.SetActive(false);

        // Clears the pointer flag and caps the timer at the close duration, so a later look fills
        // again from at most full.
        PointerOver_Ended();

        m_FadingOutUI = false;
        m_BlockAllVRSelections = false;
    }

    /// <summary>
    /// Negative leftover from draining is clamped to 0, so the fill restarts from empty.
    /// </summary>
    public void PointerOver_Started()
    {
        m_IsPointerOver = true;
        m_PointerOverTime = Mathf.Max(0.0f, m_PointerOverTime);
    }

    /// <summary>
    /// Capping the timer means draining never takes longer than m_CloseLookDuration.
    /// </summary>
    public void PointerOver_Ended()
    {
        m_IsPointerOver = false;
        m_PointerOverTime = Mathf.Min(m_PointerOverTime, m_CloseLookDuration);
    }
}
