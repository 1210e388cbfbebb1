/*
 * Forwards hover events to the build menu: hovering activates the icon for m_Parameter, and
 * leaving passes -1.
 */
using System;
using UnityEngine;

[Serializable]
public class NGUIButtonEventHelper_BuildMenu : MonoBehaviour
{
    public BuildMenu m_Target;
    public int m_Parameter = -1;


    public void Event_OnMouseOver()
    {
        m_Target.ActivateBuildIcon( m_Parameter );
    }


    public void Event_OnMouseOut()
    {
        m_Target.ActivateBuildIcon( -1 );
    }
}
