/// <summary>
/// Any axis-like input.
/// </summary>
public interface IAxis
{
	/// <summary>
	/// The axis value, smoothed where the source smooths.
	/// </summary>
	float GetAxis();

	/// <summary>
	/// The axis value without smoothing.
	/// </summary>
	float GetAxisRaw();
}
