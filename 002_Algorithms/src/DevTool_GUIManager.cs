/*
 * Developer panel that toggles the environment's collision painter, the visibility of scene assets
 * and the brush style. The panel starts inactive.
 */
using UnityEngine;

public class DevTool_GUIManager : MonoBehaviour
{
    public UISprite m_CollisionPaintingButton;
    public CollisionPainter_GUI m_CollisionGUI;
    public bool m_DevToopEnabled = true;

    bool m_CollisionPainting = false;
    bool m_ShowingSceneAssets = true;
    private void Awake()
    {
        // The panel deactivates itself on load; it must be activated elsewhere to be used.
        gameObject.SetActive(false);
    }

    public void ToggleCollisionPainter()
    {
        // Turning the painter on requires an EnvironmentManager. Without one, nothing changes,
        // including the button state.
        if (!m_CollisionPainting)
        {
            if(EnvironmentManager.Instance != null)
            {
                EnvironmentManager.Instance.EnableCollisionPainter();
                m_CollisionPaintingButton.spriteName = "Ingame_ZoomOut_Hit";
                m_CollisionPainting = true;
                m_CollisionGUI.gameObject.SetActive(true);
                m_CollisionGUI.EnablePainterGUI();
            }
        }
        else
        {
            if (EnvironmentManager.Instance != null)
            {
                EnvironmentManager.Instance.DisableCollisionPainter();
                m_CollisionPaintingButton.spriteName = "Ingame_ZoomIn_Disabled";
                m_CollisionPainting = false;
                // The painter GUI is not deactivated here; DisablePainterGUI hides it after its
                // tween.
                m_CollisionGUI.DisablePainterGUI();
            }
        }
    }

    public void ToggleSceneAssetsShown()
    {
        // Flips the stored flag and pushes the new value to the environment manager in either
        // branch.
        if(m_ShowingSceneAssets)
        {
            m_ShowingSceneAssets = false;
            EnvironmentManager.Instance.ToggleSceneAssets(m_ShowingSceneAssets);
        }
        else
        {
            m_ShowingSceneAssets = true;
            EnvironmentManager.Instance.ToggleSceneAssets(m_ShowingSceneAssets);

        }
    }

    public void ToggleBrushStyle()
    {
        // Inverts the environment manager's edged-brush flag.
        if (EnvironmentManager.Instance.m_UseEdgedBrush)
        {
            EnvironmentManager.Instance.m_UseEdgedBrush = false;
        }
        else
        {
            EnvironmentManager.Instance.m_UseEdgedBrush = true;
        }

    }
   
   

}
