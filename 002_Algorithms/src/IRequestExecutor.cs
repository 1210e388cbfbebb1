/// <summary>
/// A network request that the frame manager runs on the frame it is scheduled for.
/// </summary>
public interface IRequestExecutor
{
	/// <summary>
	/// Carries out the request.
	/// </summary>
	void ExecuteRequest();
}
