// Stand-in for a Google Analytics plugin's IGALogger: the logger interface.
/// <summary>Receives the analytics plugin's log lines.</summary>
public interface IGALogger
{
	/// <summary>A log line.</summary>
	void log(string a_Data);

	/// <summary>A request to a_Url starts.</summary>
	void logStartRequest(string a_Url);

	/// <summary>A request to a_Url succeeded.</summary>
	void logSuccessfulRequest(string a_Url);

	/// <summary>A request to a_Url failed with a_Error.</summary>
	void logFailedRequest(string a_Url, string a_Error);
}
