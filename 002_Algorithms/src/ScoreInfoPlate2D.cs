/*
 * Shows a score as "+N". Every frame it drifts the inherited plate offset along a set direction
 * and lowers the label's alpha by the fade rate times frame time.
 */
using UnityEngine;

public class ScoreInfoPlate2D : Base2DPlate
{
    [SerializeField]
    private UILabel m_ScoreLabel;

    [SerializeField]
    private Vector3 m_OffsetDirection;
    [SerializeField]
    private float m_OffsetRate;
    [SerializeField]
    private float m_FadeRate;

    private void Update()
    {
        DoOffset();
    }

    private void DoOffset()
    {
        m_OffsetOverride += (m_OffsetDirection * (m_OffsetRate * Time.deltaTime));
        m_ScoreLabel.alpha = m_ScoreLabel.alpha - m_FadeRate * Time.deltaTime;
    }

    public void InitializeScorePlate(int a_Score)
    {
        m_ScoreLabel.text = string.Format("+{0}", a_Score);
    }
}
