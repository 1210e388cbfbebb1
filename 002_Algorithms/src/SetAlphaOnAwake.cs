/*
 * Sets the alpha of a UIRect on the same object to a serialized value between 0 and 1, in Awake,
 * in Start, or in both as the two flags choose. Without a UIRect nothing changes.
 */
using UnityEngine;

public class SetAlphaOnAwake : MonoBehaviour 
{
    [Range(0.0f, 1.0f)] [SerializeField] private float m_TargetAlpha = 0.0f;
    [SerializeField] private bool m_SetOnStart = false;
    [SerializeField] private bool m_SetOnAwake = true;

    private void Awake()
    {
        if ( m_SetOnAwake == false )
        {
            return;
        }

        SetAlpha();
    }

    private void Start()
    {
        if ( m_SetOnStart == false )
        {
            return;
        }

        SetAlpha();
    }

    private void SetAlpha()
    {
        UIRect uiRectComponent = GetComponent<UIRect>();
        if ( uiRectComponent != null )
        {
            uiRectComponent.alpha = m_TargetAlpha;
        }
    }
}
