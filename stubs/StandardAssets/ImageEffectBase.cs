// Stand-in for Unity Standard Assets' UnityStandardAssets.ImageEffects.ImageEffectBase: an image effect component; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>Base of the simple image effects.</summary>
	public class ImageEffectBase : MonoBehaviour
	{
	}
}
