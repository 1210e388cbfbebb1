/// <summary>
/// Which branch of a commander's trait tree dominates (LeftBranch is the defensive one).
/// </summary>
public enum TraitFocus
{
	Unskilled,
	LeftBranch,
	RightBranch,
	Balanced
}
