/// <summary>
/// Static lookups that turn a CommanderCharacter or TraitID into game data and display text: race,
/// starting trait tree, sprite and icon names, titles, role blurbs and trait descriptions.
/// GenerateBaseCommander joins GenerateBaseTraitTree and GetRace into a fresh CommanderData, and
/// GetTraitDescription reads its per-level step from GetTraitIncrement. Each method switches on the
/// enum value and has a fallback for values it does not list: empty text, null, Unknown, Not Set,
/// the bare icon prefix or 0, depending on the method. Callers must handle those results.
/// </summary>
public class CommanderInfoHelper
{
	/// <summary>
	/// Maps each commander to its race, with two commanders per race; any other value gives
	/// Race.RaceType.Unknown.
	/// </summary>
	public static Race.RaceType GetRace(CommanderCharacter a_Character)
	{
		switch (a_Character)
		{
		case CommanderCharacter.HUMAN_KNIGHT:
		case CommanderCharacter.HUMAN_PEON:
			return Race.RaceType.Human;
		case CommanderCharacter.LIZARD_KNIGHT:
		case CommanderCharacter.LIZARD_SHAMAN:
			return Race.RaceType.Lizardmen;
		default:
			return Race.RaceType.Unknown;
		}
	}

	/// <summary>
	/// Builds the starting tree from two branches, each a root trait that holds exactly one child
	/// trait.
	/// </summary>
	public static TraitTree GenerateBaseTraitTree(CommanderCharacter a_Character)
	{
		switch (a_Character)
		{
		case CommanderCharacter.HUMAN_KNIGHT:
		{
			// In every case the root of a branch is a trait with a levelled description in
			// GetTraitDescription and its child is one with fixed text; roots pass 5 as the last
			// two numbers and children pass 1.
			TraitData traitData = new TraitData(TraitID.Trebuchet_Master, new TraitData(TraitID.Incendiary_Keg, null, 0, 1, 1), 0, 5, 5);
			TraitData traitData2 = new TraitData(TraitID.Hastey_Tactics, new TraitData(TraitID.Napalm_Mines, null, 0, 1, 1), 0, 5, 5);
			// The branch built second is passed first, so argument order, not declaration order,
			// decides where each branch sits in the TraitTree.
			return new TraitTree(traitData2, traitData);
		}
		case CommanderCharacter.HUMAN_PEON:
		{
			TraitData traitData3 = new TraitData(TraitID.PyroExpert, new TraitData(TraitID.Calibration_Master, null, 0, 1, 1), 0, 5, 5);
			TraitData traitData4 = new TraitData(TraitID.Fast_Reload, new TraitData(TraitID.Peon_Medics, null, 0, 1, 1), 0, 5, 5);
			return new TraitTree(traitData4, traitData3);
		}
		case CommanderCharacter.LIZARD_KNIGHT:
		{
			TraitData traitData5 = new TraitData(TraitID.Motivated_Warriors, new TraitData(TraitID.Hero_Unit, null, 0, 1, 1), 0, 5, 5);
			TraitData traitData6 = new TraitData(TraitID.Fast_AntiGround, new TraitData(TraitID.Resilliant_Units, null, 0, 1, 1), 0, 5, 5);
			return new TraitTree(traitData6, traitData5);
		}
		case CommanderCharacter.LIZARD_SHAMAN:
		{
			TraitData traitData7 = new TraitData(TraitID.Expanded_Madness, new TraitData(TraitID.Empowering_Madness, null, 0, 1, 1), 0, 5, 5);
			TraitData traitData8 = new TraitData(TraitID.Lightning_Rods, new TraitData(TraitID.Storm_Conduit, null, 0, 1, 1), 0, 5, 5);
			return new TraitTree(traitData8, traitData7);
		}
		// Unlisted characters get no tree, so GenerateBaseCommander passes null on to
		// CommanderData for them.
		default:
			return null;
		}
	}

	/// <summary>
	/// Explicit trait-to-sprite table with no rule linking a sprite name to its enum name; unlisted
	/// traits give an empty string.
	/// </summary>
	public static string GetTraitSpriteName(TraitID a_Trait)
	{
		switch (a_Trait)
		{
		case TraitID.Trebuchet_Master:
			return "trait-trebuchetMaster";
		case TraitID.Incendiary_Keg:
			return "trait-IncendiaryPeg";
		case TraitID.Hastey_Tactics:
			return "trait-hasteyTactics";
		case TraitID.Napalm_Mines:
			return "trait-napalmMines";
		case TraitID.Hero_Unit:
			return "trait-heroUnit";
		case TraitID.Motivated_Warriors:
			return "trait-motivatedWarriors";
		case TraitID.Resilliant_Units:
			return "trait-resilientUnits";
		case TraitID.Fast_AntiGround:
			return "trait-fastAntiground";
		case TraitID.Calibration_Master:
			return "trait-oilFields";
		case TraitID.PyroExpert:
			return "trait-pyroExpert";
		case TraitID.Peon_Medics:
			return "trait-peonMedics";
		case TraitID.Fast_Reload:
			return "trait-fastReload";
		case TraitID.Expanded_Madness:
			return "trait-expandedMadness";
		case TraitID.Empowering_Madness:
			return "trait-empoweredMadness";
		case TraitID.Storm_Conduit:
			return "trait-stormConduit";
		case TraitID.Lightning_Rods:
			return "trait-lightningRods";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Creates a commander with six zero arguments, the default trait tree and the race; for an
	/// unlisted character the tree is null and the race is Unknown.
	/// </summary>
	public static CommanderData GenerateBaseCommander(CommanderCharacter a_CharacterProfile)
	{
		return new CommanderData(a_CharacterProfile, 0, 0, 0, 0, 0, 0, GenerateBaseTraitTree(a_CharacterProfile), GetRace(a_CharacterProfile));
	}

	/// <summary>
	/// Builds the description text for a trait at a_Level. Single-tier traits return fixed text
	/// whatever the level. Levelled traits combine a current line and a next line, each showing a
	/// level times GetTraitIncrement as a percentage.
	/// </summary>
	public static string GetTraitDescription(TraitID a_Trait, int a_Level, bool a_ShowNextLevel = true)
	{
		float traitIncrement = GetTraitIncrement(a_Trait);
		string text = string.Empty;
		// With a_ShowNextLevel false, the current line gets no prefix and the next line is never
		// added, so the result is just the effect at a_Level, or empty at level 0.
		string text2 = ((!a_ShowNextLevel) ? string.Empty : "Current Level: ");
		string text3 = "Next Level: ";
		// Traits with no case here, including any unknown value, leave text empty, so the method
		// returns an empty string.
		switch (a_Trait)
		{
		case TraitID.Empowering_Madness:
			return "When Madness is used on friendly units, they enter an enraged state and do more damage";
		case TraitID.Expanded_Madness:
			if (a_Level > 0)
			{
				text2 += string.Format("Increase Madness radius by {0}%", a_Level * traitIncrement);
				text += text2;
			}
			// Level 5 is treated as the top, so no next line is added there; the level is not
			// clamped, so values above 5 still get a next line, and level 0 gets only the next
			// line.
			if (a_Level != 5 && a_ShowNextLevel)
			{
				text3 += string.Format("Increase Madness radius by {0}%", (a_Level + 1) * traitIncrement);
				if (a_Level > 0)
				{
					// The blank line only separates two parts; at level 0 the next line stands
					// alone.
					text += "\n\n";
				}
				text += text3;
			}
			break;
		case TraitID.Fast_AntiGround:
			if (a_Level > 0)
			{
				// Same pattern as Expanded_Madness with the same 1.5 step: level 2 gives 3% now
				// and 4.5% next.
				text2 += string.Format("Anti-ground fires {0}% faster", a_Level * traitIncrement);
				text += text2;
			}
			if (a_Level != 5 && a_ShowNextLevel)
			{
				text3 += string.Format("Anti-ground fires {0}% faster", (a_Level + 1) * traitIncrement);
				if (a_Level > 0)
				{
					text += "\n\n";
				}
				text += text3;
			}
			break;
		case TraitID.Fast_Reload:
			if (a_Level > 0)
			{
				text2 += string.Format("Ballistas reload {0}% faster", a_Level * traitIncrement);
				text += text2;
			}
			if (a_Level != 5 && a_ShowNextLevel)
			{
				text3 += string.Format("Ballistas reload {0}% faster", (a_Level + 1) * traitIncrement);
				if (a_Level > 0)
				{
					text += "\n\n";
				}
				text += text3;
			}
			break;
		case TraitID.Hastey_Tactics:
			if (a_Level > 0)
			{
				text2 += string.Format("Haste Spell improves unit speed by {0}%", a_Level * traitIncrement);
				text += text2;
			}
			if (a_Level != 5 && a_ShowNextLevel)
			{
				text3 += string.Format("Haste Spell improves unit speed by {0}%", (a_Level + 1) * traitIncrement);
				if (a_Level > 0)
				{
					text += "\n\n";
				}
				text += text3;
			}
			break;
		case TraitID.Hero_Unit:
			return "There is a chance of a Hero unit being spawned instead of a normal unit, which has increased health and damage";
		case TraitID.Incendiary_Keg:
			return "Causes kegs to leave a patch of fire that causes damage to units that pass through it";
		case TraitID.Lightning_Rods:
			if (a_Level > 0)
			{
				// Step 2: level 5 shows only the 10% line, since no next line follows the top
				// level.
				text2 += string.Format("Lightning shields recharge {0}% faster", a_Level * traitIncrement);
				text += text2;
			}
			if (a_Level != 5 && a_ShowNextLevel)
			{
				text3 += string.Format("Lightning shields recharge {0}% faster", (a_Level + 1) * traitIncrement);
				if (a_Level > 0)
				{
					text += "\n\n";
				}
				text += text3;
			}
			break;
		case TraitID.Motivated_Warriors:
			if (a_Level > 0)
			{
				// Step 1.5: level 0 shows only Next Level: Units spawn 1.5% faster.
				text2 += string.Format("Units spawn {0}% faster", a_Level * traitIncrement);
				text += text2;
			}
			if (a_Level != 5 && a_ShowNextLevel)
			{
				text3 += string.Format("Units spawn {0}% faster", (a_Level + 1) * traitIncrement);
				if (a_Level > 0)
				{
					text += "\n\n";
				}
				text += text3;
			}
			break;
		case TraitID.Napalm_Mines:
			return "When landmines explode, they spew out napalm which will burn any units in the area";
		case TraitID.Calibration_Master:
			// The spell name goes in through a format placeholder; the text does not depend on
			// a_Level.
			return string.Format("Adds a range boost to the {0}. Any affected towers will be able to shoot further.", "Damage Aura Spell");
		case TraitID.Peon_Medics:
			return "The Repair Beacon will now heal friendly units that pass through its area";
		case TraitID.PyroExpert:
			if (a_Level > 0)
			{
				text2 += string.Format("Increase damage aura duration by {0}%", a_Level * traitIncrement);
				text += text2;
			}
			if (a_Level != 5 && a_ShowNextLevel)
			{
				text3 += string.Format("Increase damage aura duration by {0}%", (a_Level + 1) * traitIncrement);
				if (a_Level > 0)
				{
					text += "\n\n";
				}
				text += text3;
			}
			break;
		case TraitID.Resilliant_Units:
			return "Units have a chance of surviving an attack that would normally have killed them";
		case TraitID.Storm_Conduit:
			return "Lightning shields are more empowered, they start with 3 active energy instead of 1";
		case TraitID.Trebuchet_Master:
			// Example with step 6 at level 2 and a_ShowNextLevel true: Current Level: Reduce
			// Trebuchet shot cooldown by 12%, then a blank line, then Next Level: Reduce Trebuchet
			// shot cooldown by 18%. At level 5 only the 30% line remains.
			if (a_Level > 0)
			{
				text2 += string.Format("Reduce Trebuchet shot cooldown by {0}%", a_Level * traitIncrement);
				text += text2;
			}
			if (a_Level != 5 && a_ShowNextLevel)
			{
				text3 += string.Format("Reduce Trebuchet shot cooldown by {0}%", (a_Level + 1) * traitIncrement);
				if (a_Level > 0)
				{
					text += "\n\n";
				}
				text += text3;
			}
			break;
		}
		return text;
	}

	/// <summary>
	/// Percentage added per level for the levelled traits in GetTraitDescription; single-tier and
	/// unknown traits give 0.
	/// </summary>
	public static float GetTraitIncrement(TraitID a_Trait)
	{
		float result = 0f;
		switch (a_Trait)
		{
		case TraitID.Expanded_Madness:
			return 1.5f;
		case TraitID.Fast_AntiGround:
			return 1.5f;
		case TraitID.Fast_Reload:
			return 1f;
		case TraitID.Hastey_Tactics:
			return 2.5f;
		case TraitID.Lightning_Rods:
			return 2f;
		case TraitID.Motivated_Warriors:
			return 1.5f;
		case TraitID.PyroExpert:
			return 2.5f;
		case TraitID.Trebuchet_Master:
			return 6f;
		default:
			return result;
		}
	}

	/// <summary>
	/// Appends a per-commander suffix to the portrait prefix; an unlisted commander gets the bare
	/// prefix commanderPortrait- with nothing after it.
	/// </summary>
	public static string GetCommanderIconString(CommanderCharacter a_CommanderID)
	{
		string str = "commanderPortrait-";
		switch (a_CommanderID)
		{
		case CommanderCharacter.HUMAN_KNIGHT:
			str += "HumanKnight";
			break;
		case CommanderCharacter.HUMAN_PEON:
			str += "HumanPeon";
			break;
		case CommanderCharacter.LIZARD_KNIGHT:
			// This suffix differs from the enum wording, so it cannot be derived from the enum
			// name.
			str += "LizardBrute";
			break;
		case CommanderCharacter.LIZARD_SHAMAN:
			str += "LizardShaman";
			break;
		}
		return str;
	}

	/// <summary>
	/// Display name for a trait; some differ from the enum wording, such as PyroExpert shown as
	/// Pyromancer, and unknown traits show Not Set.
	/// </summary>
	public static string GetTraitCleanName(TraitID a_Trait)
	{
		switch (a_Trait)
		{
		case TraitID.Empowering_Madness:
			return "Empowering Madness";
		case TraitID.Expanded_Madness:
			return "Expanded Madness";
		case TraitID.Fast_AntiGround:
			return "Quick Ground Defense";
		case TraitID.Fast_Reload:
			return "Quick Reload";
		case TraitID.Hastey_Tactics:
			return "Hastey Tactics";
		case TraitID.Hero_Unit:
			return "Hero Unit";
		case TraitID.Incendiary_Keg:
			return "Incendiary Kegs";
		case TraitID.Lightning_Rods:
			return "Lightning Rods";
		case TraitID.Motivated_Warriors:
			return "Motivated Warriors";
		case TraitID.Napalm_Mines:
			return "Napalm Mines";
		case TraitID.Calibration_Master:
			return "Calibration Master";
		case TraitID.Peon_Medics:
			return "Peon Medics";
		case TraitID.PyroExpert:
			return "Pyromancer";
		case TraitID.Resilliant_Units:
			return "Iron Willed Warriors";
		case TraitID.Storm_Conduit:
			return "Storm Conduit";
		case TraitID.Trebuchet_Master:
			return "Trebuchet Master";
		default:
			return "Not Set";
		}
	}

	/// <summary>
	/// Upper-case display name; unlisted characters give an empty string, unlike the Not Set from
	/// GetTraitCleanName.
	/// </summary>
	public static string GetCommanderName(CommanderCharacter a_Character)
	{
		switch (a_Character)
		{
		case CommanderCharacter.HUMAN_KNIGHT:
			return "HUMAN KNIGHT";
		case CommanderCharacter.HUMAN_PEON:
			return "HUMAN PEON";
		case CommanderCharacter.LIZARD_KNIGHT:
			return "LIZARD KNIGHT";
		case CommanderCharacter.LIZARD_SHAMAN:
			return "LIZARD SHAMAN";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Looks up the title by focus first, then by character; an unlisted pair breaks out of the
	/// inner switch and reaches the shared empty-string return. For example, HUMAN_PEON with
	/// RightBranch returns Sapper.
	/// </summary>
	public static string GetTitle(CommanderCharacter a_Character, TraitFocus a_FocusType)
	{
		switch (a_FocusType)
		{
		case TraitFocus.Unskilled:
			switch (a_Character)
			{
			case CommanderCharacter.HUMAN_KNIGHT:
				return "Squire";
			case CommanderCharacter.HUMAN_PEON:
				return "Serf";
			case CommanderCharacter.LIZARD_KNIGHT:
				return "Skink";
			case CommanderCharacter.LIZARD_SHAMAN:
				return "Acolyte";
			}
			break;
		case TraitFocus.LeftBranch:
			switch (a_Character)
			{
			case CommanderCharacter.HUMAN_KNIGHT:
				return "Templar";
			case CommanderCharacter.HUMAN_PEON:
				return "Engineer";
			case CommanderCharacter.LIZARD_KNIGHT:
				return "Hoplon";
			case CommanderCharacter.LIZARD_SHAMAN:
				return "Shaman";
			}
			break;
		case TraitFocus.RightBranch:
			switch (a_Character)
			{
			case CommanderCharacter.HUMAN_KNIGHT:
				return "Barbarian";
			case CommanderCharacter.HUMAN_PEON:
				return "Sapper";
			case CommanderCharacter.LIZARD_KNIGHT:
				return "Berserker";
			case CommanderCharacter.LIZARD_SHAMAN:
				return "Fanatic";
			}
			break;
		case TraitFocus.Balanced:
			switch (a_Character)
			{
			case CommanderCharacter.HUMAN_KNIGHT:
				return "Knight";
			case CommanderCharacter.HUMAN_PEON:
				return "Stonemason";
			case CommanderCharacter.LIZARD_KNIGHT:
				return "Warrior";
			case CommanderCharacter.LIZARD_SHAMAN:
				return "Priest";
			}
			break;
		}
		return string.Empty;
	}

	/// <summary>
	/// Same table shape as GetTitle but nested the other way, character first and then focus; any
	/// pair not listed falls through to the empty string at the end.
	/// </summary>
	public static string GetCharRoleDescription(CommanderCharacter a_Character, TraitFocus a_FocusType)
	{
		switch (a_Character)
		{
		case CommanderCharacter.HUMAN_KNIGHT:
			switch (a_FocusType)
			{
			case TraitFocus.Unskilled:
				return "All noble warriors must begin their training here.  You are no different, but practice well and you will become the most renowned knight of Freemoi.";
			case TraitFocus.Balanced:
				return "After years of honing your skills you stand triumphant among the knights of Freemoi.  Show your enemies the true strength of valor!";
			case TraitFocus.LeftBranch:
				return "By the will of the old Gods you stand alone amid a sea of violence.  Your knee does not bend to other mere mortals, stand upright now and for eternity!";
			case TraitFocus.RightBranch:
				return "Your mind is the eye of the storm, your arms - its destructive force.  Rush your enemies! Nobody can withstand the might of a barbarian attack.";
			}
			break;
		case CommanderCharacter.HUMAN_PEON:
			switch (a_FocusType)
			{
			case TraitFocus.Unskilled:
				return "Tending the fields, fixing the farm house, this is where you start your professional training.  Persevere, it can take decades to become a true craftsman.";
			case TraitFocus.Balanced:
				return "Battle weary hands are a sign of status, something to be proud of.  Not from the hacking and slashing of your enemies, but rather from the skillful construction of structural masterpieces.";
			case TraitFocus.LeftBranch:
				return "It’s said that nothing lasts forever.  Obviously people have never visited a building constructed by you!";
			case TraitFocus.RightBranch:
				return "An assassin knows human anatomy for the dark arts of death.  You understand structural integrity and mechanics for the fun task of destruction!";
			}
			break;
		case CommanderCharacter.LIZARD_KNIGHT:
			switch (a_FocusType)
			{
			case TraitFocus.Unskilled:
				return "The littlest of lizards, you need some battle experience before you can become a ravaging reptile warrior!";
			case TraitFocus.Balanced:
				return "Hardened skin and plated fins protect you from enemy attacks.  They also help enormously when trying to crush your adversary!";
			case TraitFocus.LeftBranch:
				return "There is no better meat shield in the lizard tribes.  In honour of your prehistoric ancestors, the Oplosaurus, you have joined the ranks of the Hoplon.";
			case TraitFocus.RightBranch:
				return "You are a raging whirlwind of claws, teeth and blades.  A “maelstrom of death” if you will.";
			}
			break;
		case CommanderCharacter.LIZARD_SHAMAN:
			switch (a_FocusType)
			{
			case TraitFocus.Unskilled:
				return "Benign in the spiritual powers, you must be practiced in the secret rituals to gain full mastery.";
			case TraitFocus.Balanced:
				return "Balance brings harmony - you believe in divination, ritual and worship.  Protector and aggressor, you are both.";
			case TraitFocus.LeftBranch:
				return "The native spirits bend to your will, using their power you protect your devout followers to the end.";
			case TraitFocus.RightBranch:
				return "Insidious to the core, madness engulfs your mind.  Controlling insanity is only possible for those who fully embrace their state of mind.";
			}
			break;
		}
		return string.Empty;
	}
}
