/// <summary>
/// Any button-like input.
/// </summary>
public interface IKeyCodeInput
{
	/// <summary>
	/// True while held.
	/// </summary>
	bool GetButton();

	/// <summary>
	/// True on the frame it went down.
	/// </summary>
	bool GetButtonDown();

	/// <summary>
	/// True on the frame it went up.
	/// </summary>
	bool GetButtonUp();
}
