// Stand-in for the WellFired uSequencer cutscene tool's USSequencer: a sequence of the set length; its timeline plays nothing here.
using UnityEngine;

namespace WellFired
{
	/// <summary>A cutscene sequence.</summary>
	public class USSequencer : MonoBehaviour
	{
		[SerializeField]
		private float m_Duration = 10f;

		/// <summary>Length of the sequence in seconds.</summary>
		public float Duration { get { return m_Duration; } }

		/// <summary>Starts the sequence (its tracks of animation and sound are not part of this build).</summary>
		public void Play()
		{
		}
	}
}
