/*
 * Pulses the alpha of the renderer's _TintColor. A coroutine started in Start raises the alpha one
 * step every 0.05 seconds for m_NumberOfPulses steps, lowers it by the same steps, then rests 3.15
 * seconds before repeating.
 */
using UnityEngine;
using System.Collections;

public class Glyph_Pulse : MonoBehaviour
{
    private float m_CurrentChange = 0;
    public float m_AlphaPulseAmount = 0;
    public float m_NumberOfPulses = 0;

    private bool increasing = true;

	// Use this for initialization
	void Start () 
    {
        StartCoroutine(PulseGlyph());	
	}

    void Update()
    {
    }

    IEnumerator PulseGlyph()
    {
        // enabled is checked once per step. After the loop exits, enabling the component again
        // does not restart it, because the coroutine is started only in Start.
        while (enabled)
        { 
            
            // The colour is read before the wait and written after it. Each step moves alpha by
            // m_AlphaPulseAmount on a 0-255 scale, so an amount of 51 changes alpha by 0.2 per
            // step.
            Color _matColor = GetComponent<Renderer>().materials[0].GetColor("_TintColor");
            
            yield return new WaitForSeconds(0.05f);

            if(increasing)
            {
                m_CurrentChange++;
                GetComponent<Renderer>().material.SetColor("_TintColor", new Color(_matColor.r, _matColor.g, _matColor.b, _matColor.a + m_AlphaPulseAmount / 255));
            }
            else
            {
                m_CurrentChange--;
                GetComponent<Renderer>().material.SetColor("_TintColor", new Color(_matColor.r, _matColor.g, _matColor.b, _matColor.a - m_AlphaPulseAmount / 255));
            }

            // After m_NumberOfPulses upward steps the direction reverses; once the count is back
            // to 0 the glyph rests before rising again.
            if (m_CurrentChange == m_NumberOfPulses)
            {
                increasing = false;
            }
            else if (m_CurrentChange == 0)
            {
                increasing = true;
                yield return new WaitForSeconds(3.15f);
            }
        }
    }
}
