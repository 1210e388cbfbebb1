/// <summary>
/// Order of prefix, centre and suffix text in a label; stored as an int in the i18n JSON.
/// </summary>
public enum PrefixSuffixOrder
{
	CentrePrefixSuffix,
	CentreSuffixPrefix,
	PrefixCentreSuffix,
	PrefixSuffixCentre,
	SuffixCentrePrefix,
	SuffixPrefixCentre
}
