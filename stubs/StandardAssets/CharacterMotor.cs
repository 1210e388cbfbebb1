// Stand-in for Unity Standard Assets' CharacterMotor (character controllers): keeps the input set on it; no body is moved.
using UnityEngine;

/// <summary>Moves a character from the input given to it.</summary>
public class CharacterMotor : MonoBehaviour
{
	/// <summary>Wanted move direction, in world space.</summary>
	public Vector3 inputMoveDirection = Vector3.zero;

	/// <summary>True while jump is held.</summary>
	public bool inputJump;
}
