/*
 * Each frame, in edit mode too, moves this object to the mean world position of the non-null
 * target transforms.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CenterGameObject : MonoBehaviour {
	[SerializeField]
	[Header("Center's this GameObject on the average position of all Target Transforms")]
	private Transform[] m_TargetTransforms = null;

	private void Update () {
		if (m_TargetTransforms != null) {
			int _ValidTransforms = 0;
			Vector3 _AveragePosition = Vector3.zero;
			for (int i = 0; i < m_TargetTransforms.Length; ++i) {
				if (m_TargetTransforms[i] != null) {
					_ValidTransforms++;
					_AveragePosition += m_TargetTransforms[i].position;
				}
			}

			// Leaves the position unchanged when the array is empty or every entry is null, which
			// also avoids dividing by zero.
			if (_ValidTransforms > 0) {
				transform.position = _AveragePosition / _ValidTransforms;
			}
		}
	}
}
