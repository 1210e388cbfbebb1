/*
 * Cycles m_Target on a random timer: it turns on when a new wait between m_TimeShort and
 * m_TimeLong is drawn, and off once less than one second of that wait remains.
 */
using UnityEngine;
using System;

public class RandomActivator : MonoBehaviour
{
    public GameObject m_Target;
    public float m_TimeShort;
    public float m_TimeLong;
    public float m_InitialDelay;

    float m_Ticker = -1;
    
    void Start()
    {
        if (m_InitialDelay > 0)
            m_Ticker = m_InitialDelay;
    }

    void Update()
    {
        if (m_Ticker < 0)
        {
            m_Target.SetActive(true);
            // For 3 and 5 with a draw of 0.5, the wait is 4, so the target is on for about 3
            // seconds and off for 1.
            m_Ticker = m_TimeShort + UnityEngine.Random.value * (m_TimeLong - m_TimeShort);
        }
        else
        {
            if (m_Ticker < 1)
            {
                m_Target.SetActive(false);
            }

            m_Ticker -= Time.deltaTime;
        }
    }
}
