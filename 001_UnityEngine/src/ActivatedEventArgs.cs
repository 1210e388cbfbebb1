/// <summary>
/// Activation details passed to XboxOnePLM.ActivationEvent handlers.
/// </summary>
public class ActivatedEventArgs
{
	public XboxOneActivationKind Kind { get; set; }

	public XboxOneApplicationExecutionState PreviousExecutionState { get; set; }
}
