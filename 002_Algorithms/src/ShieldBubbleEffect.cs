/*
 * Animates a shield dome and its impact flashes. Initialize sizes the dome from a radius.
 * SetEnergyLevel sets the fading flag and, for human shields, the dome's condition value. Update
 * eases the fade value of non-human shields toward a target while slowly spinning m_ShieldRotate.
 * HitShield spawns an impact object aimed at the hit point and hands it to the PlayImpact
 * coroutine, which animates it and then destroys it.
 */
using UnityEngine;
using System.Collections;

public class ShieldBubbleEffect : MonoBehaviour
{
    public Renderer m_DomeShader;
    public GameObject m_ImpactPointPrefab;
    public Transform m_ShieldRotate;
    float m_ShieldFadeValue;
    
    float m_IdleFadingTarget = 0.5f;
    bool m_Fading;
    public bool m_HumanShield;
    public bool m_KeepHeight; //Do not change scale from set

    public float m_OverrideHeight = 110;

    public void Initialize(float a_Radius)
    {
        // With m_KeepHeight the Y scale stays at m_OverrideHeight and only X and Z follow the
        // radius; otherwise all three axes equal the radius.
        transform.localScale = m_KeepHeight ? new Vector3(a_Radius, m_OverrideHeight, a_Radius) : Vector3.one * a_Radius;
    }

    public void SetEnergyLevel(int a_Current, int a_Total)
    {
        if(a_Current == 0)
        {
            m_Fading = true;
        }
        else
        {
            if (m_HumanShield)
            {
                m_DomeShader.gameObject.SetActive(true);
                // Example: 2 of 5 energy gives 1 - 3 / 4 = 0.25.
                m_DomeShader.material.SetFloat("_Condition", 1 - (a_Current + 1f) / (a_Total - 1f));
            }

            m_Fading = false;
        }
        
    }

    void Update()
    {
        // Human shields set m_Fading too, but their fade value is never animated here.
        if (!m_HumanShield)
        {
            if (m_Fading)
            {
                if (m_ShieldFadeValue != 1.5f)
                {
                    // Lerp by deltaTime closes a frame-rate dependent share of the gap, such as 2
                    // percent at 0.02 seconds per frame, so the value only nears its target
                    // gradually.
                    m_ShieldFadeValue = Mathf.Lerp(m_ShieldFadeValue, 1.5f, Time.deltaTime);
                    m_DomeShader.material.SetFloat("_FadeOut", m_ShieldFadeValue);
                }
            }
            else if (m_ShieldFadeValue != m_IdleFadingTarget)
            {
                m_ShieldFadeValue = Mathf.Lerp(m_ShieldFadeValue, m_IdleFadingTarget, Time.deltaTime);
                m_DomeShader.material.SetFloat("_FadeOut", m_ShieldFadeValue);
            }
        }

        // Rotate takes degrees, so this turns one degree per second about Y.
        m_ShieldRotate.Rotate(new Vector3(0, Time.deltaTime, 0));
    }

    Vector3 _test;
    public void HitShield(Vector3 a_HitPoint, System.Action OnHitComplete)
    {       
        GameObject _Pooled = Instantiate(m_ImpactPointPrefab);
        _test = a_HitPoint;
        _Pooled.transform.parent = m_ImpactPointPrefab.transform;
        _Pooled.transform.localScale = Vector3.one;
        _Pooled.transform.localPosition = Vector3.zero;
        _Pooled.transform.LookAt(a_HitPoint);
        Vector3 _Rotation = _Pooled.gameObject.transform.localRotation.eulerAngles;
        // After LookAt points the object's forward axis at the hit, it is tilted a further 90
        // degrees about its local X axis.
        _Rotation.x += 90;
        _Pooled.gameObject.transform.localRotation = Quaternion.Euler(_Rotation);
        StartCoroutine(PlayImpact(_Pooled.GetComponent<Renderer>(), a_HitPoint, OnHitComplete));
    }

    public IEnumerator PlayImpact(Renderer a_Impact, Vector3 a_Position, System.Action OnHitComplete)
    {
        a_Impact.gameObject.SetActive(true);
        float _ImpactValue = 0;
        if(OnHitComplete != null)
        {
            // The callback runs at once, before the impact animates.
            OnHitComplete();
        }
        while (_ImpactValue <= 0.75f)
        {
            _ImpactValue += Time.deltaTime;
            // _Animation rises from 0 to about 1 over 0.75 seconds; at 0.375 seconds it is 0.5.
            a_Impact.material.SetFloat("_Animation", _ImpactValue / 0.75f);
            yield return null;
        }
        Destroy(a_Impact.gameObject);
    }
}
