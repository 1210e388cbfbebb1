/*
 * Base for tech tree UI parts, holding their shared settings component.
 */
using UnityEngine;

public class TechTreeUIElement : MonoBehaviour
{
    public TechTreeUIElement_Settings m_refSettingsComponent = null;
}
