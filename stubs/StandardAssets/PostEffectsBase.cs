// Stand-in for Unity Standard Assets' UnityStandardAssets.ImageEffects.PostEffectsBase: an image effect component; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>Base of the post-processing effects.</summary>
	public class PostEffectsBase : MonoBehaviour
	{
	}
}
