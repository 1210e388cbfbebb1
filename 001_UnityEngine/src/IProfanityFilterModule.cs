/// <summary>
/// Text-filter backend of the profanity filter manager.
/// </summary>
public interface IProfanityFilterModule : IModularModuleBase
{
	/// <summary>
	/// True when the module takes the request; it then answers later through the request's
	/// FireCallback.
	/// </summary>
	bool DetectProfanityAsync(ProfanityFilterManager.ProfanityRequestItem a_ProfanityRequestItem);
}
