// Stand-in for Unity's UnityEngine.Resolution (engine host): a screen mode.
namespace UnityEngine
{
	/// <summary>A screen mode: size and refresh rate.</summary>
	public struct Resolution
	{
		/// <summary>Width in pixels.</summary>
		public int width { get; set; }
		/// <summary>Height in pixels.</summary>
		public int height { get; set; }
		/// <summary>Refresh rate in Hz.</summary>
		public int refreshRate { get; set; }

		/// <summary>"W x H @ RHz", as Unity writes it.</summary>
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}
}
