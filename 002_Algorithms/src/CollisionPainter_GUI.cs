/*
 * Holds the collision-painter brush size shown in a label, and slides the painter panel in or out
 * with a half-second tween. It exposes itself through a static instance set in Awake.
 */
using UnityEngine;
using System.Collections;

public class CollisionPainter_GUI : MonoBehaviour
{
    public static CollisionPainter_GUI m_Instance;
    /// <summary>
    /// Kept between 1 and 50 by the increase and decrease methods.
    /// </summary>
    public int m_BrushSize = 2;
    public UILabel m_BrushLabel;


    private void Awake()
    {
        m_Instance = this;
        m_BrushLabel.text = m_BrushSize.ToString();
    }
    
    public void IncreaseBrushSize()
    {
        if(m_BrushSize < 50)
        {
            ++m_BrushSize;
            m_BrushLabel.text = m_BrushSize.ToString();
        }
    }

    public void DecreaseBrushSize()
    {
        if (m_BrushSize > 1)
        {
            --m_BrushSize;
            m_BrushLabel.text = m_BrushSize.ToString();
        }
    }

    public void EnablePainterGUI()
    {
        // Cancels a pending deactivation from DisablePainterGUI, so a quick re-enable is not
        // hidden half a second later.
        StopAllCoroutines();
        TweenPosition.Begin(gameObject, 0.5f, new Vector3(gameObject.transform.localPosition.x, -2.77f, gameObject.transform.localPosition.z));
    }

    public void DisablePainterGUI()
    {
        TweenPosition.Begin(gameObject, 0.5f, new Vector3(gameObject.transform.localPosition.x, 434f, gameObject.transform.localPosition.z));
        // Deactivates only after the 0.5 s slide-out tween has had time to finish.
        StartCoroutine(DeactivateAfterDuration(0.5f));
    }

    public IEnumerator DeactivateAfterDuration(float duration_)
    {
        yield return new WaitForSeconds(duration_);
        gameObject.SetActive(false);
    }
}
