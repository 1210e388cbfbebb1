/*
 * Shows a top-down minimap and lets the controller zoom and pan its orthographic camera.
 * ToggleMiniMap flips the minimap parent, sets the two listed object groups to match, and turns
 * off the first screen's camera control while the map is up. Update then reads axis 3 to zoom
 * between the two sizes and axes 0 and 1 to pan within the X and Z bounds.
 */
using UnityEngine;

public class MapOverlayManager : MonoBehaviour
{
    public Camera m_MiniMapCamera;
    public GameObject m_MiniMapParent;
    public float m_MinX;
    public float m_MinZ;
	public float m_MaxX;
	public float m_MaxZ;
		
	public GameObject[] m_EnableWhenEnabled;
	public GameObject[] m_DisableWhenEnabled;
	
    public float m_ZoomedOutSize = 133.13f;
    public float m_ZoomedInSize = 28.0f;
    public float m_ZoomSpeed = 5.0f;

    public float m_PanSpeed = 3.0f;

    public void ToggleMiniMap()
    {
        // The loops below read activeInHierarchy after this call, so they see the new state.
        m_MiniMapParent.SetActive(!m_MiniMapParent.activeInHierarchy);
		foreach(GameObject o in m_DisableWhenEnabled)
		{
			o.SetActive(!m_MiniMapParent.activeInHierarchy);
		}
		
		foreach(GameObject o in m_EnableWhenEnabled)
		{
			o.SetActive(m_MiniMapParent.activeInHierarchy);
		}
		
        ScreenManager.m_Instance.getCameraControl(0).enabled = !m_MiniMapParent.activeInHierarchy;
    }
	// Update is called once per frame
    private void Update()
    {

        if (m_MiniMapParent.activeInHierarchy)
        {
            
            
            float zoomtrigger = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllAxis(3);
            float zoomtriggerin = 0.0f;
            float zoomtriggerout = 0.0f;

            if (zoomtrigger < 0.0f)
            {
                zoomtriggerout = Mathf.Abs(zoomtrigger);
            }
            else if (zoomtrigger > 0.0f)
            {
                zoomtriggerin = Mathf.Abs(zoomtrigger);
            }

            // Only one of the two can be non-zero, so this passes whenever the trigger axis is off
            // zero.
            if (zoomtriggerin != 0.0f ^ zoomtriggerout != 0.0f)
            {
                if (zoomtriggerin > 0.0f)
                {
                    // Eases toward the target each frame; at 60 fps with m_ZoomSpeed 5 and a full
                    // trigger, t is about 0.083, closing about 8% of the remaining gap.
                    m_MiniMapCamera.orthographicSize = Mathf.Lerp(m_MiniMapCamera.orthographicSize, m_ZoomedInSize, Time.deltaTime * m_ZoomSpeed * zoomtriggerin);
                }
                else if (zoomtriggerout > 0.0f)
                {
                    m_MiniMapCamera.orthographicSize = Mathf.Lerp(m_MiniMapCamera.orthographicSize, m_ZoomedOutSize, Time.deltaTime * m_ZoomSpeed * zoomtriggerout);
                }
            }

            // Normalised zoom runs from 0 at the zoomed-in size to 1 at zoomed-out, so a size of
            // 80.565 gives 0.5; it is floored at 0.1 so panning never stops when fully zoomed in.
            float finalZoomSpeedF = (m_MiniMapCamera.orthographicSize - m_ZoomedInSize) / (m_ZoomedOutSize - m_ZoomedInSize);
            if (finalZoomSpeedF < 0.1f)
            {
                finalZoomSpeedF = 0.1f;
            }



            //handle the panning DpadX takes a value between -1.0 (left), and 1.0 (right)
            float DpadX = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllAxis(0);
            float DpadY = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllAxis(1);

            Vector3 localPos = m_MiniMapCamera.transform.localPosition;

            if (DpadX != 0.0f)
            {
                // The sign and scale of each step come from the bound on that side, while the
                // stick only supplies the magnitude.
                localPos.x += (DpadX < 0.0f ? m_MinX : m_MaxX) * Time.deltaTime * m_PanSpeed * Mathf.Abs(DpadX) * finalZoomSpeedF;
            }
            if (DpadY != 0.0f)
            {
                localPos.z += (DpadY < 0.0f ? m_MinZ : m_MaxZ) * Time.deltaTime * m_PanSpeed * Mathf.Abs(DpadY) * finalZoomSpeedF;
            }

            localPos.x = Mathf.Clamp(localPos.x, m_MinX, m_MaxX);
            localPos.z = Mathf.Clamp(localPos.z, m_MinZ, m_MaxZ);

            m_MiniMapCamera.transform.localPosition = localPos;
        }
    }
	
}
