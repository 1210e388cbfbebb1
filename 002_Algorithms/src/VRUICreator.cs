using UnityEngine;

/// <summary>
/// VR user interface creator helps manage the UI anchor relationships to the 
/// VR camera.
/// This is similar to the UIWidgetFollower object but it has been updated to
/// support screen curvature on our virtual screen.
/// </summary>
public class VRUICreator : MonoBehaviour
{
    #region Variables
    public Transform m_MainVRCamera;

    protected bool m_UseEyeAsSelector = true;
    #endregion


    /// <summary>
    /// Clears anchors on every UIWidget below, inactive ones too.
    /// </summary>
    [ContextMenu("Remove All Anchors")]
    public void RemoveWidgetAnchors()
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>(true);
        if (widgets != null && widgets.Length > 0)
        {
            foreach (UIWidget widget in widgets)
            {                
               widget.SetAnchor((Transform)null);
            }
        }
    }
}
