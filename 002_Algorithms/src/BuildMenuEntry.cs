/*
 * Holds one build-menu item: name and sprites, cooldowns, gem and gold requirements, flags,
 * projectile atlas and type, and menu index. The constructor fills each field from its matching
 * argument. The exceptions are GO, T and positionOffset, which start as null, null and zero for
 * later assignment. Being a struct, an entry is copied on assignment, so changing a field on a
 * copy leaves the stored entry unchanged.
 */
using UnityEngine;
/// <summary>
/// This is the data structure for the build menu
/// It's made up of a de facto 'header' and it's child 
/// list. 
/// </summary>

public struct BuildMenuEntry
{
	//general data
	public int cooldown;
	/// <summary>
	/// Kept as a float while cooldown is an int, so partial time can be tracked.
	/// </summary>
	public float cooldownRemaining;
	public string name;
	public string m_SpriteName;
	public bool requiresGems;
	public bool requiresGold;
	public bool forcedDisabled;
	public GameObject GO;
	public Transform T;
	public Vector3 positionOffset;
	public bool usesWalls;
	public bool m_AutoDefense;
	public bool m_NetworkTower;
	public bool m_Timed;
	public Projectile.ProjectileAtlas m_AtlasType;
	public string m_RingSpriteName;
	public string m_DisabledRingName;
	public ProjectileIdentifier m_Type;	
	public int m_BuildMenuIndex;
	
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public BuildMenuEntry( string a_Name, 
							string a_SpriteName,
							int a_Cooldown, 
							float a_CooldownRemaining, 
							bool a_gems, 
							bool a_Gold,
							bool a_ForcedDisabled,
							bool a_usesWalls,
							bool a_Defensive,
							bool a_Network,
							bool a_Timed,
							Projectile.ProjectileAtlas a_AtlasType,
							string a_RingSpriteName,
							string a_DisabledRingName,
							ProjectileIdentifier a_Type,
							int a_BuildMenuIndex)
	{
		this.name = a_Name;
		this.m_SpriteName = a_SpriteName;
		this.cooldown = a_Cooldown;
		this.cooldownRemaining = a_CooldownRemaining;
		this.requiresGems = a_gems;
		this.requiresGold = a_Gold;
		this.forcedDisabled = a_ForcedDisabled;
		// Scene object and transform are not arguments; they start empty until a caller sets them.
		this.GO = null;
		this.T = null;
		this.positionOffset = Vector3.zero;
		this.usesWalls = a_usesWalls;
		// m_AutoDefense is filled from the a_Defensive argument.
		this.m_AutoDefense = a_Defensive;
		this.m_NetworkTower = a_Network;
		this.m_Timed = a_Timed;
		this.m_AtlasType = a_AtlasType;
		this.m_RingSpriteName = a_RingSpriteName;
		this.m_DisabledRingName = a_DisabledRingName;
		this.m_Type = a_Type;
		this.m_BuildMenuIndex = a_BuildMenuIndex;
	}
}
