/*
 * Carries a unit's position and path for a frame and applies it to that player's unit. Frame
 * numbers wrap at 100, so the constructor brings values above 100 down by 100. ProcessRequest
 * applies the sync at once when the frame is now, past, or more than 50 frames ahead. A frame due
 * within the next 50 is queued in FrameManager.FrameCallbackList.
 */
using UnityEngine;

public class UnitSyncRequest : IRequestExecutor {

	public int m_PlayerID;
	public string m_TowerID;
	public string m_PathString;
	public Vector3 m_Position;

	public int m_Frame;

	public UnitSyncRequest(string a_TowerID, int a_PlayerID, string a_PathString, Vector3 a_Position, int a_Frame) {
		m_PlayerID = a_PlayerID;
		m_TowerID = a_TowerID;
		m_PathString = a_PathString;
		m_Position = a_Position;
		// For example, 130 becomes 30, while 100 or less stays as it is.
		m_Frame = a_Frame > 100 ? a_Frame - 100 : a_Frame;
	}

	public void ProcessRequest() {
		if (m_Frame == FrameManager.FrameCounter) {
			ExecuteRequest();
		} else if (( m_Frame < FrameManager.FrameCounter 
								? ( FrameManager.FrameCounter + 50 > 100 ? m_Frame + 100 : m_Frame ) : m_Frame ) <= ( FrameManager.FrameCounter + 50 ) && ( m_Frame < FrameManager.FrameCounter 
								? ( FrameManager.FrameCounter + 50 > 100 ? m_Frame + 100 : m_Frame ) : m_Frame ) > FrameManager.FrameCounter ) {
				// The first request for a frame creates its bucket.
				if (!FrameManager.FrameCallbackList.ContainsKey(m_Frame)) {
					FrameManager.FrameCallbackList[m_Frame] = new FrameManager.FrameCallbacksData();
				}
				FrameManager.FrameCallbackList[m_Frame].AddRequestExecutor(this);
		} else {
			ExecuteRequest();
		}
	}
	
	public void ExecuteRequest() {
		// An unknown tower ID or a missing UnitAI does nothing.
		if (GameManager.Instance.m_TowerReferences[m_PlayerID].ContainsKey (m_TowerID)) {
			UnitAI unitAI = GameManager.Instance.m_TowerReferences [m_PlayerID] [m_TowerID].GetComponent<UnitAI> ();
			if (unitAI != null) { 
				unitAI.SyncUnit (m_Position, m_PathString);

			}
				
		}
	}

}
