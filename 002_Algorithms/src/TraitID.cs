/// <summary>
/// Commander trait, four per commander in the order of CommanderInfoHelper.GenerateBaseTraitTree.
/// </summary>
public enum TraitID
{
	Trebuchet_Master,
	Incendiary_Keg,
	Hastey_Tactics,
	Napalm_Mines,
	PyroExpert,
	Calibration_Master,
	Fast_Reload,
	Peon_Medics,
	Motivated_Warriors,
	Hero_Unit,
	Fast_AntiGround,
	Resilliant_Units,
	Expanded_Madness,
	Empowering_Madness,
	Lightning_Rods,
	Storm_Conduit
}
