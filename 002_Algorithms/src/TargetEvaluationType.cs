/// <summary>
/// How the shaman boss picks its target.
/// </summary>
public enum TargetEvaluationType
{
	DISTANCE,
	HIGHESTSCORE
}
