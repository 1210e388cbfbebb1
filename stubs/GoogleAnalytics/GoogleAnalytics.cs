// Stand-in for a Google Analytics plugin for Unity: logs nothing, sends nothing.
/// <summary>Game analytics.</summary>
public class GoogleAnalytics
{
	/// <summary>The analytics instance.</summary>
	public static readonly GoogleAnalytics analytics = new GoogleAnalytics();

	/// <summary>Would send the event a_Event: nothing is sent.</summary>
	public void logPlainEvent(string a_Event)
	{
	}

	/// <summary>Would send a view of page a_Page: nothing is sent.</summary>
	public void logPageView(string a_Page)
	{
	}
}
