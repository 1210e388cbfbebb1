/*
 * Holds settings for a VR pointer: segment count and radii, line width, raycast and aiming flags,
 * and parabola point spacing, forward speed and gravity. Six context-menu commands each write one
 * VRShootMode value to UserSettings.VRControlType. This lets the control type be switched from the
 * component's context menu in the Unity editor.
 */
using UnityEngine;
using System.Collections.Generic;

public class VR_Circle : MonoBehaviour
{
    public int segments;
    public float xradius;
    public float yradius;
    private LineRenderer line;
    public bool towerSelector;
    bool straightLine;

    private Transform m_Transform;

    GameObject m_LastHoveredObject = null;
    Vector3? m_LastMousePosition = null;

    bool m_DragStarted = false;

    List<Vector3> m_LinePoints = new List<Vector3>();

    public float inGameLineWidth = 0.5f;

    public bool m_DoRaycast = true;
    /// <summary>
    /// Static, so one value is shared by every VR_Circle.
    /// </summary>
    public static bool m_UsePlatformAiming = true;

    /// <summary>
    /// Values are written to UserSettings.VRControlType by the six context-menu methods below,
    /// MODE_DEFAULT through MODE_6.
    /// </summary>
    public enum VRShootMode
    {
        MODE_DEFAULT,
        MODE_2,
        MODE_3,
        MODE_4,
        MODE_5,
        MODE_6
    }

    [ContextMenu("Set Shoot Mode 1")]
    public void ShootMode1()
    {
        UserSettings.VRControlType = VRShootMode.MODE_DEFAULT;
    }

    [ContextMenu("Set Shoot Mode 2")]
    public void ShootMode2()
    {
        UserSettings.VRControlType = VRShootMode.MODE_2;
    }

    [ContextMenu("Set Shoot Mode 3")]
    public void ShootMode3()
    {
        UserSettings.VRControlType = VRShootMode.MODE_3;
    }

    [ContextMenu("Set Shoot Mode 4")]
    public void ShootMode4()
    {
        UserSettings.VRControlType = VRShootMode.MODE_4;
    }

    [ContextMenu("Set Shoot Mode 5")]
    public void ShootMode5()
    {
        UserSettings.VRControlType = VRShootMode.MODE_5;
    }


    [ContextMenu("Set Shoot Mode 6")]
    public void ShootMode6()
    {
        UserSettings.VRControlType = VRShootMode.MODE_6;
    }

    /// <summary>
    /// Header labels the following fields as a group in the inspector.
    /// </summary>
    [Header("Parabola Values")]

    public float m_PointsDistance = 0.1f;
    public float m_ForwardSpeed = 50.0f;
    public float m_Gravity = -9.8f;
}
