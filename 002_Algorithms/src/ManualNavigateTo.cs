/// <summary>
/// This is a Manual Triggering of navigation.
/// It is used primarily in situations where you want to enter a page programmatically rather than via a UI.
/// </summary>
public class ManualNavigateTo : NavigateTo 
{
	/// <summary>
	/// OnTriggeredEffect doesn't operate on this. It would normally be triggered by a UI event, but due to this being a concrete object it never receives these events.
	/// </summary>
	public void OnTriggeredEffect()
	{
		// Pushes the step onto the main menu stack, so GoBack or ReturnToRoot can undo it later.
		MainMenuManager.Instance.Navigate(new NavigationInfo(m_PreviousSection, m_NextSection));
	}
	
	public void OnClick()
	{
	}
}
