/*
 * Scene singleton holding per-player start transforms and object lists for VR. HideWhenUnderTable
 * switches the listed objects off or on, and the camera manager calls it every frame.
 * ResetBoardPosition moves the VR parent onto a player's start transform horizontally.
 */
using UnityEngine;

public class VR_StartingPosition : MonoBehaviourSingleton<VR_StartingPosition>
{
    public Transform[] m_PlayerStartingPositions;
    private bool m_Initialised = false;
    public GameObject[] m_DisableForVR;
    public GameObject[] m_EnableForVR;
    public GameObject[] m_HideWhenUnderTable;

    void Start()
    {
    }

    public void Initialise(Player a_Player)
    {
    }

    public void HideWhenUnderTable(bool a_Hide)
    {
        foreach (GameObject _GameObject in m_HideWhenUnderTable)
        {
            _GameObject.SetActive(!a_Hide);
        }
    }

    public void ResetBoardPosition(Player a_Player)
    {
        // a_Player.m_PlayerID indexes the start array, so player IDs must lie within its length.
        if (m_PlayerStartingPositions.Length > 0)
        {
            Transform _VRParent = MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.VRBoardMover.m_VRParentTransform;
            // The VR parent is parented under the start transform so its x and z can be zeroed in
            // that frame, which keeps its height and aligns its rotation. It is then reparented to
            // the manager, keeping the resulting world pose.
            _VRParent.parent = m_PlayerStartingPositions[a_Player.m_PlayerID];
            Vector3 _Pos = _VRParent.localPosition;
            _Pos.x = 0.0f;
            _Pos.z = 0.0f;
            _VRParent.localPosition = _Pos;
            _VRParent.localRotation = Quaternion.identity;
            _VRParent.parent = MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.transform;
        }
    }
}
