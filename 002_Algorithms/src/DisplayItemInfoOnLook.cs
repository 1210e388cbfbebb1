/*
 * Shows an item's info after the user keeps looking at it. The pointer-over callbacks start and
 * stop a timer. While the look lasts, Update fades the widget in and fills the radial sprite. Once
 * the full-view time is reached, Update ends the look and passes the name and description to the
 * shared info display. A static block flag on the display makes both callbacks ignore input.
 */
using UnityEngine;

public class DisplayItemInfoOnLook : MonoBehaviour
{
    public VRItemInfoDisplay m_ItemInfoDisplay;
    [TextArea]
    public string m_ItemName;
    [TextArea]
    public string m_ItemDescription;

    public UIWidget m_WidgetParent;
    public UISprite m_FillSprite;
    public GameObject m_My3DObject;
    public GameObject m_3DObjectToEnable;

    bool m_IsPointerOver;
    float m_PointerOverTime;
    public float m_Time_LookUntilShowSprite = 0.5f;
    public float m_Time_LookUntilFullView = 2.0f;

    void Reset()
    {
        // Reset runs in the editor, so this only fills in the inspector field with the first
        // display found in the scene.
        m_ItemInfoDisplay = FindObjectOfType<VRItemInfoDisplay>();
    }

    void Awake()
    {
        m_WidgetParent.alpha = 0.0f;
    }

    void Update()
    {
        if(m_IsPointerOver)
        {
            m_PointerOverTime += Time.deltaTime;
            // Alpha rises from 0 to 1 over the first m_Time_LookUntilShowSprite seconds; with
            // defaults, 0.25 s gives 0.5.
            float _radialAlpha = Mathf.Clamp01(m_PointerOverTime / m_Time_LookUntilShowSprite);
            m_WidgetParent.alpha = _radialAlpha;

            // The fill covers only the span between showing and full view; with defaults, 1.25 s
            // gives (1.25 - 0.5) / (2.0 - 0.5) = 0.5.
            float _radialTimePercent = Mathf.Clamp01((m_PointerOverTime - m_Time_LookUntilShowSprite) / (m_Time_LookUntilFullView - m_Time_LookUntilShowSprite));
            float _radialFillAmount = Mathf.Lerp(0.0f, 1f, _radialTimePercent);
            m_FillSprite.fillAmount = _radialFillAmount;

            if(m_PointerOverTime >= m_Time_LookUntilFullView)
            {
                // Ending the look first clears the pointer flag, so ShowInfo fires once instead of
                // every frame.
                PointerOver_Ended();
                m_ItemInfoDisplay.ShowInfo(m_ItemName, m_ItemDescription, this);
            }
        }
    }

    public void PointerOver_Started()
    {
        if(VRItemInfoDisplay.m_BlockAllVRSelections)
        {
            return;
        }

        m_IsPointerOver = true;
        m_PointerOverTime = 0.0f;
    }

    public void PointerOver_Ended()
    {
        if(VRItemInfoDisplay.m_BlockAllVRSelections)
        {
            return;
        }

        m_IsPointerOver = false;
        m_WidgetParent.alpha = 0.0f;
        m_FillSprite.fillAmount = 0.0f;
    }

}
