// Stand-in for Unity Standard Assets' UnityStandardAssets.ImageEffects.ColorCorrectionCurves: a colour effect switched on and off; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
	/// <summary>Colour correction by curves.</summary>
	public class ColorCorrectionCurves : PostEffectsBase
	{
	}
}
