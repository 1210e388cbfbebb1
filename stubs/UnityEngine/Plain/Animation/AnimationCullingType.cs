// Stand-in for Unity's UnityEngine.AnimationCullingType (engine host).
namespace UnityEngine
{
	/// <summary>When an Animation stops while unseen.</summary>
	public enum AnimationCullingType
	{
		/// <summary>Always animate.</summary>
		AlwaysAnimate = 0,
		/// <summary>Stop when the renderers are unseen.</summary>
		BasedOnRenderers = 1,
	}
}
