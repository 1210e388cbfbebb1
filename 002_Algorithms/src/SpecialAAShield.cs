/*
 * A shield variant that ignores shield damage and campaign setup and lets callers set its target
 * radius directly.
 */
using UnityEngine;

public class SpecialAAShield : AAShield
{
    protected override void Start()
    {
        base.Start();
	}

    public override void SetupForCampaign()
    {
    }

    public override void TakeShieldDamage()
    {
    }

    public void ChangeShieldRadius(float a_Radius)
    {
        m_TargetShieldRadius = a_Radius;
    }
}
