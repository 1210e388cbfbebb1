/// <summary>
/// Category of a TowerNode_Building, used by the landing overlap checks.
/// </summary>
public enum EUnitCategory
{
	eTower,
	eMobileLandUnit,
	eMobileAirUnit
}
