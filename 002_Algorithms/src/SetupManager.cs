/// <summary>
/// Setup manager references the state machine for setup and loading
/// </summary>

using UnityEngine;

public class SetupManager : MonoBehaviourSingleton<SetupManager>
{
	/// <summary>
	/// Fetched in Start from the same GameObject, so it is null before Start runs.
	/// </summary>
	private Animator stateMachine;
	private void Start()
	{
		stateMachine = GetComponent<Animator>();
	}

	public GameObject m_NoHMDParent, m_SCCSetupParent, m_LoadingBG;
		
	public void FinishedUIInteraction()
	{
    }

}
