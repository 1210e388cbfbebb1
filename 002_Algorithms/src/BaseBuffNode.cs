/*
 * Area buff source. Once Init registers it with GameManager and its owner, it repeatedly scans the
 * targeted players' towers and units and the neutral units, and attaches a BaseBuffEffect of its
 * type to each target within m_Radius that lacks one. Ticks come from Update on a real-time
 * interval or from TurnBasedTick once per turn. Both paths destroy the node when its duration runs
 * out or its required creator is gone. Commander traits can stretch duration and radius, team
 * colours can tint its renderers, and SerializeBuff/LoadBuff save and restore position, timers,
 * owner and creator.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseBuffNode : MonoBehaviour {

	#region Public variables

	/// <summary>
	/// Raised through TowerEffected; Init subscribes the Campaign_Lizard02 handler only for HEX
	/// buffs while that quest's HexEvent is false.
	/// </summary>
	public event System.Action<TowerNode_Building, BuffType> m_TowerEffectedEvent;

	[SerializeField] protected float m_BuffTickRate = 0.5f;
	/// <summary>
	/// Zero means no real-time expiry; Update only counts down when this is non-zero.
	/// </summary>
	[SerializeField] protected float m_DurationRealTime = 0f;
	[SerializeField] private float m_DurationTurnBased = 0f;
	[SerializeField] protected bool m_RequiresCreator = true;
	[SerializeField] protected float m_Radius;
	[SerializeField] protected bool m_ColourEffect;
	[SerializeField] protected bool m_TargetEnemies;
	[SerializeField] protected bool m_TargetFriendly;
	[SerializeField] protected bool m_TickOnce;
	[SerializeField] protected bool m_Global;
	[SerializeField] protected GameObject m_BuffEffectPrefab;
	[SerializeField] protected GameObject m_UnitBuffEffectPrefab;
	[SerializeField] protected BuffType m_Type;
	[SerializeField] protected TowerNode_Building m_Creator;
	#endregion

	#region Protected Variables
	protected int m_PlayerID;
	/// <summary>
	/// Seconds since the last tick in real-time play; in turn-based play TurnBasedTick reuses it as
	/// a turn counter.
	/// </summary>
	protected float m_Timer;
	protected float m_DurationTimer;
	#endregion

	#region Local Variables
	/// <summary>
	/// Remembers units already counted, so each unit adds to the enemy or ally tally once, however
	/// many ticks it stays in range.
	/// </summary>
	HashSet<UnitAI> m_AffectedUnits = new HashSet<UnitAI>();
	int m_AffectedEnemyUnits = 0;
	int m_AffectedAlliedUnits = 0;
	int m_RandSeed;
	bool m_HasTicked = false;
	#endregion

	#region Accessor
	public BuffType BuffType {
		get { return m_Type; }
	}

	public float Radius {
		get { return m_Radius; }
	}

	public bool Global {
		get { return m_Global; }
	}

	public int PlayerID {
		get { return m_PlayerID; }
	}

	public float DurationRealTime {
		get { return m_DurationRealTime; }
	}

	public float DurationTurnBased {
		get { return m_DurationTurnBased; }
	}

	public int RandomSeed {
		get { return m_RandSeed; }
	}
	#endregion

	public virtual void Init(int a_PlayerID, TowerNode_Building a_Creator, int a_RandSeed = 0 )
	{
		// Snaps the node onto the terrain height at its x/z before anything else reads its
		// position.
		Vector3 _pos = new Vector3(transform.position.x, MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(transform.position.x, transform.position.z, false), transform.position.z);
		transform.position = _pos;
		if ( a_Creator != null ) {
			m_Creator = a_Creator;
			m_Creator.m_TowerNodeFlinger.AttachedBuffNode = this;
		}

		m_RandSeed = a_RandSeed;
		m_PlayerID = a_PlayerID;

		GameManager.Instance.m_BuffNodes.Add( this );

		// Player IDs are 1-based: ID n is stored at index n - 1, so the count check keeps that
		// index in range for IDs of 1 or more. Traits are only applied once the owner is found.
		if ( GameManager.Instance.m_PlayerList.Count > 0 && GameManager.Instance.m_PlayerList.Count >= a_PlayerID ) {
			GameManager.Instance.m_PlayerList[a_PlayerID - 1].AddBuff( this );
			ApplyTraits();
		}

		if ( m_ColourEffect ) {
			SetColours();
		}

		// Ticks immediately, so targets already in range are buffed on creation rather than after
		// the first interval.
		BuffTick();

		if ( CampaignQuest.CampaignActive && MonoBehaviourSingleton<CampaignQuest>.Instance is Campaign_Lizard02 && ( m_Type == BuffType.HEX ) && !( MonoBehaviourSingleton<CampaignQuest>.Instance as Campaign_Lizard02 ).HexEvent ) {
			m_TowerEffectedEvent += (MonoBehaviourSingleton<CampaignQuest>.Instance as Campaign_Lizard02).OnTowerEffected;
		}
	}

	/// <summary>
	/// Applies the commander's traits to the buff duration and radius.
	/// </summary>
	private void ApplyTraits()
	{
		if ( GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_Commander != null ) {
			TraitData _pyroTrait = GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_Commander.TraitList.GetTrait( TraitID.PyroExpert );
			if ( _pyroTrait != null && _pyroTrait.Level > 0 ) {
				// Both traits scale additively by increment percent per level; with a base of 10,
				// an increment of 5 and level 2, the result is 10 + 10 × 0.1 = 11.
				m_DurationRealTime += m_DurationRealTime * ( CommanderInfoHelper.GetTraitIncrement( TraitID.PyroExpert ) / 100f * _pyroTrait.Level );
			}

			TraitData _madTrait = GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_Commander.TraitList.GetTrait( TraitID.Expanded_Madness );
			if ( _madTrait != null && _madTrait.Level > 0 ) {
				m_Radius += m_Radius * ( CommanderInfoHelper.GetTraitIncrement( TraitID.Expanded_Madness ) / 100f * _madTrait.Level );
			}
		}
	}

	protected void TowerEffected( TowerNode_Building a_Tower ) {
		if ( m_TowerEffectedEvent != null ) {
			m_TowerEffectedEvent( a_Tower, m_Type );
		}
	}

	void Update() {

		// Pauses ticking and expiry in the named campaign level while its book is open.
		if ( JALVIBEXApplication.loadedLevelName != null && JALVIBEXApplication.loadedLevelName == "SP_Knight_1_3" && CampaignQuest.CampaignActive && MonoBehaviourSingleton<BookManager>.Instance.IsActive ) {
			return;
		}

		if ( !GameManager.Instance.m_GameRules.m_TurnBased ) {
			// A tick fires on the first frame after the timer reaches m_BuffTickRate. The timer
			// then resets to 0 instead of carrying the overshoot, so with 0.5 s the real interval
			// is slightly over 0.5 s.
			if ( m_Timer < m_BuffTickRate ) {
				m_Timer += Time.deltaTime;
			}
			else {
				BuffTick();
				m_Timer = 0.0f;
			}

			if ( m_DurationRealTime != 0f ) {
				m_DurationTimer += Time.deltaTime;
				if ( m_DurationTimer > m_DurationRealTime ) {
					DestroyBuffNode();
				}
			}

			// Nodes that require a creator die with it.
			if ( m_Creator == null && m_RequiresCreator ) {
				DestroyBuffNode();
			}
		}
	}

	public virtual void DestroyBuffNode() {
		if ( this != null ) {
			// Any exception from the removal calls is swallowed, so the GameObject is still
			// destroyed.
			try {
				GameManager.Instance.m_BuffNodes.Remove( this );
				GameManager.Instance.m_PlayerList[m_PlayerID - 1].RemoveBuffNode( this );
			}
			catch { }
			GameObject.Destroy( this.gameObject );
		}
	}

	public virtual void BuffTick() {
		// A tick-once node applies buffs on its first tick only, which is the tick Init makes.
		if ( m_TickOnce ) {
			if ( m_HasTicked ) {
				return;
			} else {
				m_HasTicked = true;
			}
		}
		for (int i = 0; i < GameManager.Instance.m_PlayerList.Count; i++ ) {
			// Index i equal to the owner index is the friendly side and every other index is an
			// enemy; each side is skipped when its targeting flag is off.
			if ( ( i == m_PlayerID - 1 && !m_TargetFriendly ) ||
				( i != m_PlayerID - 1 && !m_TargetEnemies ) ) {
				continue;
			}
			List<TowerNode_Building> _towers = GameManager.Instance.m_PlayerList[i].m_Towers;
			List<UnitAI> _neutrals = GameManager.Instance.m_NeutralUnits;

			for (int j = 0; j < _towers.Count; j++ ) {
				// Growing towers are skipped. A tower in range gets a new effect only if no buff
				// of this type is already on it, so repeated ticks never stack duplicates.
				if ( _towers[j] == null || _towers[j].m_TowerGrowing ) {
					continue;
				}
				bool _hasBuff = false;

				if ( Vector3.Distance( _towers[j].transform.position, transform.position ) <= m_Radius ) {
					for ( int x = 0; x < _towers[j].m_Buffs.Count; x++ ) {
						if ( _towers[j].m_Buffs[x].BuffType == m_Type ) {
							_hasBuff = true;
						}
					}
					if ( !_hasBuff ) {
						_towers[j].m_Buffs.Add( ApplyBuffOfType( this.BuffType, _towers[j] ) );
					}
				}
			}


			foreach (Transform _r in GameManager.Instance.m_PlayerList[i].m_UnitList.Keys ) {
				if ( _r == null ) {
					continue;
				}
				UnitAI _target = _r.GetComponent<UnitAI>();
				if ( _target != null ) {
					bool _hasBuff = false;
					if ( Vector3.Distance( _target.transform.position, transform.position ) <= m_Radius ) {
						if ( !m_AffectedUnits.Contains( _target ) ) {
							// Units of another player that are not neutral count as enemies and
							// units of the same player as allies; neutral units of other players
							// join the set but count as neither.
							if ( _target.m_PlayerID != m_PlayerID && !_target.TowerNode_Building.m_HitPoints.m_IsNeutral ) {
								m_AffectedEnemyUnits++;
							}
							else if ( _target.m_PlayerID == m_PlayerID ) {

								m_AffectedAlliedUnits++;
							}
							m_AffectedUnits.Add( _target );
						}

						for ( int x = 0; x < _target.TowerNode_Building.m_Buffs.Count; x++ ) {
							if ( _target.TowerNode_Building.m_Buffs[x].BuffType == m_Type ) {
								_hasBuff = true;
							}
						}
						if ( !_hasBuff ) {
							_target.TowerNode_Building.m_Buffs.Add( ApplyBuffOfType( this.BuffType, _target.TowerNode_Building, true ) );
						}
					}
				}
			}

			// Neutral units are checked inside the per-player loop, so they are rescanned for each
			// player that passes the filter; the existing-buff check keeps them from getting a
			// second copy.
			for ( int j = 0; j < _neutrals.Count; j++ ) {
				if ( _neutrals[j] == null ) {
					continue;
				}
				CowAI _target = _neutrals[j] as CowAI;
				bool _hasBuff = false;

				if ( Vector3.Distance( _target.transform.position, transform.position ) <= m_Radius ) {
					for ( int x = 0; x < _target.TowerNode_Building.m_Buffs.Count; x++ ) {
						if ( _target.TowerNode_Building.m_Buffs[x].BuffType == m_Type ) {
							_hasBuff = true;
						}
					}
					if ( !_hasBuff ) {
						_target.TowerNode_Building.m_Buffs.Add( ApplyBuffOfType( this.BuffType, _target.TowerNode_Building, true ) );
					}
				}
			}
		}
		CheckAchievement();
	}

	public void TurnBasedTick() {
		if ( GameManager.Instance.m_GameRules.m_TurnBased ) {
			// Counts turns: with m_DurationTurnBased 3, the node is destroyed on the fourth call.
			// Unity's Destroy is deferred to the end of the frame, so BuffTick still runs on that
			// call.
			m_Timer++;
			if ( m_Timer > m_DurationTurnBased ) {
				DestroyBuffNode();
			}
		}
		if ( m_Creator == null && m_RequiresCreator ) {
			DestroyBuffNode();
		}
		BuffTick();
	}

	private void SetColours() {
		Renderer[] _rendererArr = gameObject.GetComponentsInChildren<Renderer>();
		for ( int rendererIndex = 0; rendererIndex < _rendererArr.Length; rendererIndex++ ) {
			if ( _rendererArr[ rendererIndex ] != null ) {
				// Reading Renderer.materials gives the renderer its own material instances, so the
				// team colour does not alter shared materials.
				for ( int i = 0; i < _rendererArr[ rendererIndex ].materials.Length; i++ ) {
					Material mat = _rendererArr[ rendererIndex ].materials[ i ];
					if ( mat != null ) {
						if ( mat.HasProperty( "_Color" ) ) {
							mat.SetColor( "_Color", TeamColorPicker.GetPlayerColor( m_PlayerID, GameManager.Instance.m_PlayerList[ m_PlayerID - 1 ].m_Race.m_PlayerRace ) );
						}
					}
				}
			}
		}
		ParticleSystem[] _particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		for ( int i = 0; i < _particles.Length; i++ ) {
			// Only particle systems tagged Player_Particles take the team colour.
			if ( _particles[i].tag == "Player_Particles" ) {
				_particles[i].startColor = TeamColorPicker.GetPlayerColor( m_PlayerID, GameManager.Instance.m_PlayerList[ m_PlayerID - 1 ].m_Race.m_PlayerRace );
			}
		}
	}

	protected BaseBuffEffect ApplyBuffOfType(BuffType a_Type, TowerNode_Building a_Tower, bool a_Unit = false) {
		GameObject _buffEffect = null;
		// Towers get m_BuffEffectPrefab and units m_UnitBuffEffectPrefab; if the matching prefab
		// is unset, the effect is created with no visual.
		if ( m_BuffEffectPrefab != null && !a_Unit ) {
			_buffEffect = GameObject.Instantiate( m_BuffEffectPrefab ) as GameObject;
		} 
		else if ( m_UnitBuffEffectPrefab != null && a_Unit ) {
			_buffEffect = GameObject.Instantiate( m_UnitBuffEffectPrefab ) as GameObject;
		}

		BaseBuffEffect _buffEffectDamage = BaseBuffEffect.GetBuffEffect( a_Type );
		_buffEffectDamage.InitBuff( a_Tower, this, _buffEffect );
		return _buffEffectDamage;
	}

	void OnDrawGizmos() {
		Gizmos.DrawWireSphere( transform.position, m_Radius );
	}

	void CheckAchievement() {
		if ( m_PlayerID > 0 && m_PlayerID <= GameManager.Instance.m_PlayerList.Count ) {
			if ( m_Type == BuffType.HASTE && GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_IsLocalPlayer ) {
				// Only the local player's HASTE and FREEZE nodes are checked, against the running
				// counts kept in BuffTick.
				if ( m_AffectedAlliedUnits >= 8 ) {
					GameAchievements.Haste8FriendlyUnits();
				}
			}
			if ( m_Type == BuffType.FREEZE && GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_IsLocalPlayer ) {
				if ( m_AffectedEnemyUnits >= 10 ) {
					GameAchievements.Freeze10EnemyUnits();
				}
			}

		}
	}

	/// <summary>
	/// Writes x, z, type, duration timer, tick timer, player ID and creator tower ID, in that
	/// order; y is not written because Init recomputes it from the terrain on load.
	/// </summary>
	public virtual void SerializeBuff( UnitySerializer a_US ) {
		a_US.Serialize( this.transform.position.x );
		a_US.Serialize( this.transform.position.z );
		a_US.Serialize( (int)this.m_Type );
		a_US.Serialize( m_DurationTimer );
		a_US.Serialize( m_Timer );
		a_US.Serialize( m_PlayerID );
		a_US.Serialize( m_Creator.m_TowerID );
	}

	/// <summary>
	/// Restores the timers before calling Init, which leaves them untouched, and looks the creator
	/// up by ID in the owner's tower table; Init then re-applies traits and ticks once more.
	/// </summary>
	public void LoadBuff( Vector3 a_Position, float a_DurationTimer, float a_Timer, int a_PlayerID, string a_CreatorID ) {
		transform.position = a_Position;
		m_DurationTimer = a_DurationTimer;
		m_Timer = a_Timer;
		Init( a_PlayerID, GameManager.Instance.m_TowerReferences[a_PlayerID - 1][a_CreatorID] );
	}
}
