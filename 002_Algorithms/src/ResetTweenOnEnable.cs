/*
 * Each time the object is enabled, plays the tweener forward, rewinds it to the beginning, and
 * re-enables it after a delay of 1 through CallFunctionDelayed, if it still exists.
 */
using UnityEngine;

public class ResetTweenOnEnable : MonoBehaviour
{
    public UITweener m_Tweener;

    protected void OnEnable()
    {
        if (m_Tweener != null)
        {
            m_Tweener.PlayForward();
            m_Tweener.ResetToBeginning();
            HelperFunctions.CallFunctionDelayed(() =>
            {
                if (m_Tweener != null)
                {
                    m_Tweener.enabled = true; 
                }
            }, 1);
        }
    }
}
