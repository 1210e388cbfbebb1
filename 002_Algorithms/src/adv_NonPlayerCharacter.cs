/*
 * An NPC world object that can start or continue its dialogue tree and turn to face the player.
 * Start looks up its character data by ID. Talk starts the tree when no dialogue is running and
 * otherwise continues the current one. RotateToPlayer finds the player, and Update then turns the
 * NPC a little each frame until it faces within the angle tolerance.
 */
using UnityEngine;

[AddComponentMenu("Adventure Framework/World Objects/NPC")]
public class adv_NonPlayerCharacter : adv_WorldObject 
{
	public string m_CharacterID;
	
	[HideInInspector]
	public adv_CharacterData m_DlgData;
	
	public adv_DialogueTree m_DialogueTree;
	
	public Camera[] 
					m_CameraPositions;
	
	private bool  m_Rotating = false;
	private Transform 
					m_Player = null;
	
	private float m_CurrentRotateSpeed = 8f;
	private float m_AngleTolerance = 15f;

	#region Overrides
	protected virtual void Start()
	{
		// The character data is filled in only if the character manager exists when this object
		// starts.
		if(adv_CharacterManager.m_CharManager != null)
		{
			m_DlgData = adv_CharacterManager.m_CharManager.GetCharData(m_CharacterID);	
		}
	}
	#endregion	
					
	public virtual void Talk()
	{		
		if(m_DialogueTree != null)
		{
            adv_DialogueManager manager = adv_DialogueManager.m_DialogueManager;

            if (manager == null)
            {
                Debug.Log("Cannot do talk as dialogue manager is null! You need to run from premain menu to show dialog properly.");
                return;
            }

			// The same call either opens the dialogue or moves it on one step, so repeated
			// interaction walks through the tree.
			if(!adv_DialogueManager.m_DialogueManager.m_InDialogue)
			{
				adv_DialogueManager.m_DialogueManager.StartDialogue(m_DialogueTree);	
			}
			else
			{
				adv_DialogueManager.m_DialogueManager.Continue();
			}
		}
	}
	
	
	public virtual void 
	Update()
	{
		if(m_Rotating)
		{
    		// Rotation continues each frame until RotateToFaceDirection reports it is within
    		// tolerance.
    		m_Rotating = RotateToFaceDirection(m_Player);
		}
	}
	
	
	public void 
	RotateToPlayer()
	{
		m_Player = GameObject.FindGameObjectWithTag("Player").transform;
		m_Rotating = true;
	}
	
	public bool 
	RotateToFaceDirection
	(
		Transform character_B
	)
	{
		// The angle is measured on the flat direction to the target, before this frame's turn.
		Vector3 Diff = determineLookDirection(transform, character_B);
		
		float Angle = Vector3.Angle(transform.forward, Diff);
		
		Quaternion oldRotation = transform.rotation;
		
		Vector3 pos = character_B.position;
		pos.y = transform.position.y;
		// LookAt is used only to compute the target rotation; the old rotation is restored before
		// blending towards it.
		transform.LookAt(pos, Vector3.up);
		
		Quaternion newRotation = transform.rotation;
		
		transform.rotation = oldRotation;
		
		// With a speed of 8 and a 0.016 s frame, each step covers about 13% of the remaining turn.
		transform.rotation = 
			Quaternion.Slerp(transform.rotation, newRotation,
				m_CurrentRotateSpeed * Time.deltaTime);
		
		// Within 15 degrees the NPC snaps to face the target exactly and stops rotating.
		if(Angle < m_AngleTolerance && Angle > -m_AngleTolerance)
		{
			transform.LookAt(pos, Vector3.up);
			return false;
		}
		
		return true;
	}
	
	public Vector3 determineLookDirection(Transform character_A, Transform character_B)
	{
		// calculate look direction to go straight ahead to character B
		Vector3 varStraightahead = character_B.position;
		varStraightahead.y = character_A.position.y;
		Vector3 varStraightaheaddirection = varStraightahead - character_A.position;
		varStraightaheaddirection.Normalize();
		return varStraightaheaddirection;
	}
}
