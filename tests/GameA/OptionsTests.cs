/*
 * Tests DumbMoveTransform: an object turned 90° about y moves along its facing (+x) unless
 * absolute is set, in which case it moves along world +z.
 */
using UnityEngine;
using Xunit;

/// <summary>The constant mover.</summary>
public class OptionsTests
{
	[Theory]
	[InlineData(false, 1f, 0f)]
	[InlineData(true, 0f, 1f)]
	public void MoverGoesAlongItsFacingUnlessAbsolute(bool a_Absolute, float a_X, float a_Z)
	{
		EngineHost.Reset();
		GameObject l_Go = new GameObject("Mover");
		l_Go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		DumbMoveTransform l_Mover = l_Go.AddComponent<DumbMoveTransform>();
		l_Mover.velocity = new Vector3(0f, 0f, 1f);
		l_Mover.absolute = a_Absolute;

		EngineHost.RunFrames(10);

		// The object starts at the origin, so its normalised position is the direction it moved.
		Vector3 l_Step = l_Go.transform.position.normalized;
		Assert.Equal(a_X, l_Step.x, 3);
		Assert.Equal(a_Z, l_Step.z, 3);
	}
}
