/// <summary>
/// One camera read back from a save by SaveLoadManager.LoadGameState; a struct, since the arrays are filled
/// without new.
/// </summary>
public struct CameraSaveData
{
	/// <summary>
	/// World X of the camera focus.
	/// </summary>
	public float m_XPos;

	/// <summary>
	/// World Z of the camera focus.
	/// </summary>
	public float m_ZPos;

	/// <summary>
	/// Zoom.
	/// </summary>
	public float m_Zoom;

	/// <summary>
	/// Rotation about the vertical axis.
	/// </summary>
	public float m_Rotation;

	/// <summary>
	/// Screen index of the camera.
	/// </summary>
	public int m_CameraID;
}
