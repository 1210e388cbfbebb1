/// <summary>
/// One controller's binding table from action and axis ids to inputs.
/// </summary>
public interface IBFSInputGroup
{
	/// <summary>
	/// Fills the bindings for the controller.
	/// </summary>
	void Initialise(Controller a_Controller);

	/// <summary>
	/// Ticks inputs that need a per-frame update.
	/// </summary>
	void Update();

	/// <summary>
	/// True while the action is held.
	/// </summary>
	bool GetButton(int a_InputKey);

	/// <summary>
	/// True in the frame the action is pressed.
	/// </summary>
	bool GetButtonDown(int a_InputKey);

	/// <summary>
	/// True in the frame the action is released.
	/// </summary>
	bool GetButtonUp(int a_InputKey);

	/// <summary>
	/// The axis value, smoothed.
	/// </summary>
	float GetAxis(int a_AxisKey);

	/// <summary>
	/// The axis value, unsmoothed.
	/// </summary>
	float GetAxisRaw(int a_AxisKey);
}
