/*
 * Shows the details of a selected tech tree icon (sprite, name, resource costs, HP or damage
 * figures, and buildable slot icons) and fades between selections. Two panels that reference each
 * other take turns: ToggleActivePanel swaps which one is active in both at once, the old one fades
 * out and the new one is filled and fades in. A panel with no partner fades itself out, refills,
 * then fades back in. SetData tries the weapon path first and then the unit path. Each fade is a
 * coroutine that moves the widget alpha along a smoothstep curve.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Globalization;

public class TechTreeUIElement_InfoPanel : TechTreeUIElement
{
	public UIWidget						m_refWidget;
	/// <summary>
	/// When set, this panel runs in paired mode; ToggleActivePanel writes the active and inactive
	/// choice into both panels, so each holds the same view of which one is showing. When null, the
	/// panel runs in single mode.
	/// </summary>
	public TechTreeUIElement_InfoPanel	m_refPairedInfoPanel;
	
	public UISprite						m_refIcon;
	public UILabel						m_refName;
	public UILabel						m_refDescription;
	
	public UIWidget						m_HPDamageGroupWidget;
	public UISprite						m_Sprite_HPDamageIcon;
	public UILabel						m_Label_HPDamageTitle;
	public UILabel						m_Label_HPDamageValue;
	public UILabel						m_Label_HPDamageDescription;
	
	public UIWidget						m_RequiredResourcesWidget;
	public UISprite						m_Sprite_RequiresGold;
	public UISprite						m_Sprite_RequiresGems;
	
	public UIWidget						m_WeaponSlotsWidget;
	/// <summary>
	/// The length of each slot array caps how many icons can show; extra flung projectiles of that
	/// kind are skipped.
	/// </summary>
	public UISprite[]					m_SpriteArray_WeaponSlots;
	public UIWidget						m_TowerSlotsWidget;
	public UISprite[]					m_SpriteArray_TowerSlots;

	public UIAtlas						m_HPDamageIconAtlas;
	public string						m_HPIconSpriteName;
	public string						m_DamageIconSpriteName;
	/// <summary>
	/// Used in place of the damage icon when the weapon's base projectile is a buff or a builder
	/// effect.
	/// </summary>
	public string						m_TimedIconSpriteName;


	public TechTreeManager m_TechTreeManager;
	
	/// <summary>
	/// One decimal place, e.g. 12.34 formats as "12.3".
	/// </summary>
	private const string FLOAT_FORMAT_ONEDECIMAL = "0.0";
	
	/// <summary>
	/// Kept so a new fade can stop the one still running; otherwise two coroutines would write the
	/// same alpha.
	/// </summary>
	private Coroutine					m_AlphaTweenCoroutine;
	private Coroutine					m_SinglePanelTweenCoroutine;
	
	/// <summary>
	/// Mirrored in the paired panel by ToggleActivePanel.
	/// </summary>
	private TechTreeUIElement_InfoPanel	m_ActiveInfoPanel;
	private TechTreeUIElement_InfoPanel	m_InactiveInfoPanel;
	
	//---------------------------------------
	
	public void DisplayUnitInfo( TechTreeUIElement_Icon a_refIcon )
	{
		// stop any active single panel tween...
		if( m_SinglePanelTweenCoroutine != null )
		{ StopCoroutine(m_SinglePanelTweenCoroutine); }
		// Cleared even when nothing was running, so single mode starts again from a null handle.
		m_SinglePanelTweenCoroutine = null;
		
		// Paired panels always exist in the scene so dont need any temp panels
		if( m_refPairedInfoPanel != null )
		{ ShowPairedPanelTransition(a_refIcon); }
		else // We are a single panel...
		{ m_SinglePanelTweenCoroutine = StartCoroutine( Coroutine_ShowSinglePanelTransition(a_refIcon) ); }
	}
	//---------------------------------------
	
	private void ShowPairedPanelTransition( TechTreeUIElement_Icon a_Icon )
	{
		//Flip which panel is active...
		ToggleActivePanel();
		
		// Bring new active panel  to top of sandwich!
		if( m_InactiveInfoPanel != null )
		{ m_InactiveInfoPanel.TweenOut(); }
		
		// This may be the paired panel rather than this one, since the toggle just swapped them.
		m_ActiveInfoPanel.SetData(a_Icon);
		m_ActiveInfoPanel.TweenIn();

	}
	//---------------------------------------	

	private void ToggleActivePanel()
	{
		// Single mode: this panel is always the active one and there is nothing to fade out.
		if( m_refPairedInfoPanel == null )
		{
			m_ActiveInfoPanel = this;
			m_InactiveInfoPanel = null;
			return;
		}
	
		// On the first call the active panel is still null, so the else branch makes this panel
		// active and the partner inactive. Each later call swaps them: this, partner, this, and so
		// on.
		if( m_ActiveInfoPanel == this )
		{
			m_refPairedInfoPanel.m_ActiveInfoPanel   = m_ActiveInfoPanel   = m_refPairedInfoPanel;
			m_refPairedInfoPanel.m_InactiveInfoPanel = m_InactiveInfoPanel = this;
		}
		else
		{
			m_refPairedInfoPanel.m_ActiveInfoPanel   = m_ActiveInfoPanel   = this;
			m_refPairedInfoPanel.m_InactiveInfoPanel = m_InactiveInfoPanel = m_refPairedInfoPanel;
		}
	}
	//---------------------------------------
	
	private void SetData( TechTreeUIElement_Icon a_Icon )
	{
		// populate generic elements...
		m_refIcon.atlas = a_Icon.m_refIcon.atlas;
		m_refIcon.spriteName = a_Icon.m_refIcon.spriteName;
		m_refName.text = a_Icon.m_refName.text;
		
		// Read before the node type is known, so any node type sets the gold and gem icons.
		PopulateRequiredResourceFields(a_Icon.m_TechTreeNode.m_ProjectilePrefab);
		
		TechTreeNode_Weapon weaponNode = PopulateFromWeaponNode( a_Icon );
		
		// Weapons have no buildable slots, so both slot groups are hidden.
		if(weaponNode != null)
		{
			m_TowerSlotsWidget.alpha = 0;
			m_WeaponSlotsWidget.alpha = 0;
			return;
		}
		
		TechTreeNode_Unit unitNode = PopulateFromUnitNode( a_Icon );
		if( unitNode != null )
		{
			PopulateBuildableSlotFields(unitNode);
			return;
		}
		
		// Reached only when the node is neither a weapon nor a unit. The icon, name and resource
		// fields are updated, but the other labels keep whatever the previous selection put there.
		Debug.LogError( "["+this.name+"] Unable to populate element! Displaying with whatever info is available...", this.gameObject );
	}
	//---------------------------------------
	
	// shows gold and gem icons if the projectile costs that resource to use...	
	private void PopulateRequiredResourceFields(Projectile a_Projectile)
	{
		// A null projectile counts as needing neither resource, which hides the whole resource
		// group.
		bool requiresGold = (a_Projectile != null && a_Projectile.m_RequiresGold);
		bool requiresGems = (a_Projectile != null && a_Projectile.m_RequiresCrystal);
		
		m_Sprite_RequiresGold.alpha = requiresGold ? 1f : 0f;
		m_Sprite_RequiresGems.alpha = requiresGems ? 1f : 0f;
		
		m_RequiredResourcesWidget.alpha = (requiresGold || requiresGems) ? 1f : 0f;
	}
	//---------------------------------------
	
	// fills in the weapons and towers info on the UI
	private void PopulateBuildableSlotFields( TechTreeNode_Unit a_Unit )
	{
		// Walks the chain from unit to projectile to builder effect to tower prefab to flinger.
		// Any null link hides both slot groups instead of throwing.
		bool erroredOut = (
		
		(a_Unit == null) ||
		(a_Unit.m_ProjectilePrefab == null) ||
		(a_Unit.m_ProjectilePrefab.m_BuilderEffect == null) ||
		(a_Unit.m_ProjectilePrefab.m_BuilderEffect.m_TowerToBuildPrefab == null) ||
		(a_Unit.m_ProjectilePrefab.m_BuilderEffect.m_TowerToBuildPrefab.m_TowerNodeFlinger == null)
		
		);
	
		Projectile[] thingsToFling = null;
		if(erroredOut == false)
		{
			thingsToFling = a_Unit.m_ProjectilePrefab.m_BuilderEffect.m_TowerToBuildPrefab.m_TowerNodeFlinger.m_ThingsToFling;
			// A flinger with an empty list is handled the same way as a missing one.
			erroredOut = erroredOut || thingsToFling == null || thingsToFling.Length < 1;
		}
		
		if( erroredOut )
		{
			m_TowerSlotsWidget.alpha = 0;
			m_WeaponSlotsWidget.alpha = 0;
			return;
		}
		
		int structureCount = 0;
		int weaponCount = 0;
		// Projectiles are sorted in list order: those that spawn a tower fill tower slots, and the
		// rest fill weapon slots. Null entries are skipped. A race value other than the three
		// checked leaves the slot's previous atlas in place.
		for( int a = 0; a < thingsToFling.Length; a++)
		{
			Projectile projectile = thingsToFling[a];

			if(projectile == null) 
			{ continue; }
			
			if (projectile.m_SpawnsTower) 
			{
				// Once the tower slots are full, further towers are skipped, but the loop carries
				// on so weapons can still be placed.
				if (structureCount >= m_SpriteArray_TowerSlots.Length) {continue;} // Too many buildables to fit into array!

				if( projectile.m_IconAtlas == Projectile.ProjectileAtlas.Human )
				{ m_SpriteArray_TowerSlots[structureCount].atlas = m_TechTreeManager.m_HumanIconAtlas; }
				else if( projectile.m_IconAtlas == Projectile.ProjectileAtlas.Lizard )
				{ m_SpriteArray_TowerSlots[structureCount].atlas = m_TechTreeManager.m_LizardmanIconAtlas; }
				else if( projectile.m_IconAtlas == Projectile.ProjectileAtlas.Undead )
				{ m_SpriteArray_TowerSlots[structureCount].atlas = m_TechTreeManager.m_UndeadIconAtlas; }
				
				m_SpriteArray_TowerSlots[structureCount].spriteName = projectile.m_ProjectileIconSpriteName;
				
				m_SpriteArray_TowerSlots[structureCount].alpha = 1f;
				structureCount++;
			}
			else
			{
				if (weaponCount >= m_SpriteArray_WeaponSlots.Length) {continue;} // Too many buildables to fit into array!

				if( projectile.m_IconAtlas == Projectile.ProjectileAtlas.Human )
				{ m_SpriteArray_WeaponSlots[weaponCount].atlas = m_TechTreeManager.m_HumanIconAtlas; }
				else if( projectile.m_IconAtlas == Projectile.ProjectileAtlas.Lizard )
				{ m_SpriteArray_WeaponSlots[weaponCount].atlas = m_TechTreeManager.m_LizardmanIconAtlas; }
				else if( projectile.m_IconAtlas == Projectile.ProjectileAtlas.Undead )
				{ m_SpriteArray_WeaponSlots[weaponCount].atlas = m_TechTreeManager.m_UndeadIconAtlas; }
				
				m_SpriteArray_WeaponSlots[weaponCount].spriteName = projectile.m_ProjectileIconSpriteName;
				
				m_SpriteArray_WeaponSlots[weaponCount].alpha = 1f;
				weaponCount++;
			}
		}
			
		// A group shows only if at least one of its slots was filled.
		m_TowerSlotsWidget.alpha = structureCount == 0 ? 0 : 1;
		m_WeaponSlotsWidget.alpha = weaponCount == 0 ? 0 : 1;
		
		// Hide any remaining slots...
		for( int a = structureCount; a < m_SpriteArray_TowerSlots.Length; a++ )
		{ m_SpriteArray_TowerSlots[a].alpha = 0f; }
		
		for( int a = weaponCount; a < m_SpriteArray_WeaponSlots.Length; a++ )
		{ m_SpriteArray_WeaponSlots[a].alpha = 0f; }
	}
	//---------------------------------------
	
	private TechTreeNode_Unit PopulateFromUnitNode( TechTreeUIElement_Icon a_Icon )
	{
		// The unit node is returned even when its prefabs are missing. The caller still fills the
		// slot icons, but the HP labels then keep their earlier text.
		TechTreeNode_Unit unitNode = a_Icon.m_TechTreeNode as TechTreeNode_Unit;
		if( unitNode == null )
		{ return null; }
		
		if( unitNode.m_UnitPrefab == null )
		{ return unitNode; }
		
		if( unitNode.m_ProjectilePrefab == null )
		{ return unitNode; }
		
		// Setup HP... 
		m_Sprite_HPDamageIcon.atlas = m_HPDamageIconAtlas;
		m_Sprite_HPDamageIcon.spriteName = m_HPIconSpriteName;
		
		m_Label_HPDamageTitle.text = "HP";
		
		
		m_refDescription.text = unitNode.m_ProjectilePrefab.m_ProjectileDescription;
		
		// Invariant culture keeps the decimal point the same on every locale, e.g. 150 shows as
		// "150.0".
		m_Label_HPDamageValue.text = unitNode.m_UnitPrefab.m_HitPoints.m_MaximumHP.ToString(FLOAT_FORMAT_ONEDECIMAL, CultureInfo.InvariantCulture);
		
		// Setup descriptors...
		ReactiveTowerBehaviour reactiveTower = null;
		// A cooldown line appears only for defensive projectiles whose unit prefab carries a
		// ReactiveTowerBehaviour. Otherwise the description is blanked.
		if( unitNode.m_ProjectilePrefab.m_ProjectileType == ProjectileType.Defensive )
		{ reactiveTower = unitNode.m_UnitPrefab.GetComponent<ReactiveTowerBehaviour>(); }
		
		if( reactiveTower == null )
		{ m_Label_HPDamageDescription.text = string.Empty; }
		else if( GameManager.Instance != null && GameManager.Instance.m_GameRules != null && GameManager.Instance.m_GameRules.m_TurnBased )
		{ m_Label_HPDamageDescription.text = "Cooldown:  " + reactiveTower.m_TurnBased_Cooldown + (reactiveTower.m_TurnBased_Cooldown==1? " turn":" turns"); }
		else
		{ m_Label_HPDamageDescription.text = "Cooldown:  " + reactiveTower.m_RealTime_Cooldown.ToString(FLOAT_FORMAT_ONEDECIMAL) + " seconds"; }
			
		return unitNode;
	}
	//---------------------------------------
	
	private TechTreeNode_Weapon PopulateFromWeaponNode( TechTreeUIElement_Icon a_refIcon  )
	{
		TechTreeNode_Weapon weaponNode = a_refIcon.m_TechTreeNode as TechTreeNode_Weapon;
		if( weaponNode == null )
		{ return null; }
		
		// Setup generic elements....
		if( weaponNode.m_ProjectilePrefab == null )
		{
			// The format string itself is written as the text, so the label reads "0.0".
			m_Label_HPDamageValue.text = FLOAT_FORMAT_ONEDECIMAL;
			m_Label_HPDamageDescription.text = string.Empty;
			
			Debug.LogError( "["+this.name+"] _WeaponNode.m_ProjectilePrefab is null!", this.gameObject );
			return weaponNode;
		}
		
		// Setup Title, description and HP
		m_Sprite_HPDamageIcon.atlas = m_HPDamageIconAtlas;
		
		// Buffs and builder effects describe a duration ("LASTS" with the timed icon). Every other
		// projectile describes damage ("DMG").
		if( weaponNode.m_Projectile_BasePrefab is Projectile_Buff ||
		    weaponNode.m_Projectile_BasePrefab is BuilderEffect )
		{
			m_Sprite_HPDamageIcon.spriteName = m_TimedIconSpriteName;
			m_Label_HPDamageTitle.text = "LASTS";
		}
		else
		{ 
			m_Sprite_HPDamageIcon.spriteName = m_DamageIconSpriteName;
			m_Label_HPDamageTitle.text = "DMG";
		}
		
		// The description comes from m_ProjectilePrefab, while the value and effect text below
		// come from m_Projectile_BasePrefab.
		m_refDescription.text = weaponNode.m_ProjectilePrefab.m_ProjectileDescription;
		
		// Work thru subclasses of projectile to fill in the damage value...
		if( weaponNode.m_Projectile_BasePrefab != null )
		{
			// Checks run in this order: buff duration, then repair beacon life, then CombatAI
			// damage on the impact prefab, and finally the projectile's own damage.
			if( weaponNode.m_Projectile_BasePrefab is Projectile_Buff )
			{
				BaseBuffNode buffNode = (weaponNode.m_Projectile_BasePrefab as Projectile_Buff).BuffToSpawn;
				if( buffNode != null )
				{                         
					// Real-time seconds are used unless a GameManager with rules exists and says
					// turn-based.
					if( GameManager.Instance == null || GameManager.Instance.m_GameRules == null || GameManager.Instance.m_GameRules.m_TurnBased == false )
					{ m_Label_HPDamageValue.text = buffNode.DurationRealTime.ToString()+"s"; }
					else{ m_Label_HPDamageValue.text = buffNode.DurationTurnBased.ToString() +" turns"; }
				}
			}
			else if( weaponNode.m_Projectile_BasePrefab is BuilderEffect )
			{
				TowerNode_Building towerNode = (weaponNode.m_Projectile_BasePrefab as BuilderEffect).m_TowerToBuildPrefab;
				// Builder effects show a value only when the tower they build has a RepairNode. If
				// not, the label keeps its previous text.
				if( towerNode != null && towerNode.GetComponent<RepairNode>() !=null )
				{
					RepairNode repairNode = towerNode.GetComponent<RepairNode>();
					if( GameManager.Instance == null || GameManager.Instance.m_GameRules == null || GameManager.Instance.m_GameRules.m_TurnBased == false )
					{ m_Label_HPDamageValue.text = repairNode.RealtimeBeaconLife.ToString()+"s"; }
					else{ m_Label_HPDamageValue.text = repairNode.TurnBasedBeaconLife.ToString() +" turns"; }
				}
			}
			else if( weaponNode.m_Projectile_BasePrefab.m_ImpactPrefab != null && weaponNode.m_Projectile_BasePrefab.m_ImpactPrefab.GetComponent<CombatAI>() != null )
			{
				CombatAI combatAI = weaponNode.m_Projectile_BasePrefab.m_ImpactPrefab.GetComponent<CombatAI>();
				m_Label_HPDamageValue.text = combatAI.m_Damage.ToString(FLOAT_FORMAT_ONEDECIMAL, CultureInfo.InvariantCulture);
			}
			else
			{ m_Label_HPDamageValue.text = weaponNode.m_Projectile_BasePrefab.m_Damage.ToString(FLOAT_FORMAT_ONEDECIMAL, CultureInfo.InvariantCulture); }
			
			// Setup effect description...
			m_Label_HPDamageDescription.text = weaponNode.m_Projectile_BasePrefab.m_EffectDescription;
		}
		else // this should never happen but it is a fallback to keep things rolling....
		{
			// Fallback!
			m_Label_HPDamageValue.text = FLOAT_FORMAT_ONEDECIMAL;
			m_Label_HPDamageDescription.text = string.Empty;
			
			Debug.LogError( "["+this.name+"] _WeaponNode.m_Projectile_BasePrefab is null!", this.gameObject );
		}
		
		return weaponNode;
	}
	//---------------------------------------
	
	private void SetAlpha( float a_fValue )
	{
		// Sets the alpha of the whole panel widget, not of a single element.
		m_refWidget.alpha = a_fValue;
	}
	//---------------------------------------
	
	private void SetState( bool a_bState )
	{
		// Maps the flag to fully shown (1) or fully hidden (0) with no tween.
		if( a_bState )
		{ SetAlpha(1f); }
		else
		{ SetAlpha(0f); }
	}
	//---------------------------------------
	
	private void TweenIn()
	{
		// Stops any fade still running so the new one starts from the current alpha.
		if( m_AlphaTweenCoroutine != null )
		{ StopCoroutine(m_AlphaTweenCoroutine); }
		
		m_AlphaTweenCoroutine = StartCoroutine( Coroutine_TweenAlpha(1f) );
	}
	//---------------------------------------

	
	private void TweenOut()
	{
		if( m_AlphaTweenCoroutine != null )
		{ StopCoroutine(m_AlphaTweenCoroutine); }
		
		m_AlphaTweenCoroutine = StartCoroutine( Coroutine_TweenAlpha(0f) );
	}
	//---------------------------------------

	
	private IEnumerator Coroutine_TweenAlpha( float a_fTargetAlpha )
	{
		// Setup required variables...
		float fStartAlpha = m_refWidget.alpha;
		float fEndAlpha = a_fTargetAlpha;
		
		// Speed is the inverse of the duration. A 0.5 s setting gives speed 2, so the lerp point
		// reaches 1 after about 0.5 s.
		float fTweenSpeed = 1f / m_refSettingsComponent.m_fInfoPanelTweenDuration;
		float fLerpPoint = 0f;
		
		// The do-while applies at least one step, even when the first frame already passes the
		// end.
		do{
			fLerpPoint += Time.deltaTime * fTweenSpeed;
			// Smoothstep eases both ends. For example, t 0.25 gives 0.156 and t 0.5 gives 0.5.
			float fVal = fLerpPoint * fLerpPoint * (3f - 2f * fLerpPoint); //easeInOutSmooth (cubic)
			fVal = Mathf.Clamp01(fVal);
			
			float fCurrentAlpha = Mathf.Lerp( fStartAlpha, fEndAlpha, fVal );
			SetAlpha(fCurrentAlpha);
			yield return null;
			
		}while( fLerpPoint <= 1f );
		
		// Sets the exact target, because the last loop step can stop short of it.
		SetAlpha(fEndAlpha);
		// Clears the handle so the next TweenIn or TweenOut sees no running fade.
		m_AlphaTweenCoroutine = null;
	}
	//---------------------------------------
	
	private IEnumerator Coroutine_ShowSinglePanelTransition( TechTreeUIElement_Icon a_refIcon )
	{
		//Make sure we fade out... 
		m_ActiveInfoPanel = this;
		// Waits for the fade-out to finish, so SetData swaps the content while the panel is
		// invisible.
		yield return StartCoroutine(Coroutine_TweenAlpha(0f));
		
		// Update settings with new icons
		SetData(a_refIcon);
		
		// The fade-in is started without waiting, so this coroutine ends here.
		StartCoroutine(Coroutine_TweenAlpha(1f));
	}
	//---------------------------------------
}
