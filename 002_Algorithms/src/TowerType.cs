/// <summary>
/// Tech type of a tower or unit building. Saved and sent over the network as an int.
/// eInvalid is 0 (BuilderEffect treats 0 as no type); eCOUNT ends the list.
/// </summary>
public enum TowerType
{
	eInvalid,
	eHuman_Building_Keep,
	eHuman_Building_Outpost,
	eHuman_Building_Barracks,
	eHuman_Building_Trebuchet,
	eHuman_Building_Ballista,
	eHuman_Building_Cannon,
	eHuman_Unit_Airship,
	eHuman_UNIT_FIGHTER1,
	eLizardmen_Building_Keep,
	eLizardmen_Building_Outpost,
	eLizardmen_Building_Temple,
	eLizardmen_Building_Ballista,
	eLizardmen_Building_WarCamp,
	eLizardmen_Building_Barracks,
	eLizardmen_Building_Workshop,
	eLizardmen_Building_Lightning,
	eLizardmen_Building_Totem,
	eLizardmen_Building_Cannon,
	eLizardmen_Building_Trebuchet,
	eLizardmen_Unit_Airship,
	eUndead_Building_Keep,
	eUndead_Building_Outpost,
	eNeutral_Rocks,
	eCOUNT
}
