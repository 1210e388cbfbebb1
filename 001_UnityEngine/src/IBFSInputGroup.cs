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

	bool GetButton(int a_InputKey);

	bool GetButtonDown(int a_InputKey);

	bool GetButtonUp(int a_InputKey);

	float GetAxis(int a_AxisKey);

	float GetAxisRaw(int a_AxisKey);
}
