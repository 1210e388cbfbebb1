/*
 * Draws the floating plate over a tower: its name, a row of health blocks followed by energy
 * slots, a stun cooldown and a barracks unit count. InfoInitialize must run first, because it
 * builds the blocks, records the baseline scale and font size, and subscribes to the shared
 * display-type event. Each health block stands for 0.3 HP. UpdateHealthBars shows or hides each
 * block's inner child, and AdjustHealthBlocks rebuilds the row when the energy capacity changes.
 * Stun dims everything to 0.4 alpha until it is cleared.
 */
using UnityEngine;
using System;
using System.Text;

public class TowerInfoPlate2D : Base2DPlate
{
	private const float DISABLED_ALPHA = 0.4f;
	
	public enum PlateDisplayType {NORMAL, HALFWAY, HIDDEN};
	/// <summary>
	/// Shared by every plate; a plate picks up the current value when InfoInitialize applies it.
	/// </summary>
	public static PlateDisplayType m_PlateDisplayType = PlateDisplayType.NORMAL;
	
	public const int m_Spaceing = 16;
	
	/// <summary>
	/// Each initialised plate subscribes in InfoInitialize and unsubscribes in OnDestroy, so
	/// invoking it restyles every live plate.
	/// </summary>
	public static Action<PlateDisplayType> OnPlateDisplayTypeChanged;
	public UILabel m_NamePlate;
	public UISprite m_DisabledSprite;
	public UIGrid m_HealthBlocksParent;
	public GameObject m_HealthBlockPrefab;
	
	private string m_EnglishTowerName;
	public string EnglishTowerName { get { return m_EnglishTowerName; } }
	
	
	/// <summary>
	/// Holds the inner child (index 0) of each block, not its root; AdjustHealthBlocks reaches the
	/// root through the child's parent.
	/// </summary>
	private GameObject[] m_HealthBlockList;
    private int m_HealthBlockCount;
	private float m_MaxHealth;
	private float m_CurrentHealth;
	private int m_CurrentEnergy;

	
	
	/// <summary>
	/// 1 for NORMAL and 0.7 for HALFWAY; AdjustSize multiplies the scale by it.
	/// </summary>
	private float m_DisplayTypeFactor = 1;
	

	private Vector3 m_InitialLocalScale;
	private int m_InitialFontSize;
	
	public GameObject m_CooldownParent;
	public UILabel m_CooldownLabel;
	public GameObject m_UnitsParent;
	public UILabel m_UnitsLabel;
	
	public void InfoInitialize(float a_HP, Vector3 a_OffsetOverride, int a_Energy = 0)
	{
		m_EnglishTowerName = m_TargetTransform.GetComponent<TowerNode_Building>().m_TowerName;
		m_OffsetOverride = a_OffsetOverride;
		m_MaxHealth = a_HP;
        // a_HP = 1.0 gives 1 / 0.3 = 3.33, rounded to 3 health blocks; with a_Energy = 2 the row
        // holds 5.
        int healthBlocks = Mathf.RoundToInt(a_HP / 0.300f);
		m_HealthBlockCount = healthBlocks + a_Energy;
        m_HealthBlockList = new GameObject[m_HealthBlockCount];
        for (int i = 0; i < m_HealthBlockCount; i++)
        {
			GameObject temp = (GameObject)GameObject.Instantiate(m_HealthBlockPrefab);
			temp.transform.parent = m_HealthBlocksParent.transform;
			temp.transform.localScale = Vector3.one;
			temp.transform.localPosition = Vector3.zero;
			temp.SetActive(true);
			// Health blocks get the team colour. On energy slots the root widget takes the
			// disabled colour and the child the enabled one, and only the child is ever toggled.
			if(i < healthBlocks)
			{
	            m_HealthBlockList[i] = temp.transform.GetChild(0).gameObject;
	            m_HealthBlockList[i].GetComponent<UIWidget>().color = TeamColorPicker.GetPlayerColor(
							m_TargetTransform.GetComponent<TowerNode_Building>().m_PieceColor,
							m_TargetTransform.GetComponent<TowerNode_Building>().m_RaceType);
			}
			else
			{
				temp.GetComponent<UIWidget>().color = Constants.UI_COLOUR_ENERGY_DISABLED;
	            m_HealthBlockList[i] = temp.transform.GetChild(0).gameObject;
	            m_HealthBlockList[i].GetComponent<UIWidget>().color = Constants.UI_COLOUR_ENERGY_ENABLED;
			}
        }
		// The blocks were all placed at the origin; the grid lays them out in a row.
		m_HealthBlocksParent.Reposition();
		
		// Baselines for AdjustSize and the HALFWAY scale, read after the block row exists.
		m_InitialLocalScale = transform.localScale;
		m_InitialFontSize = m_NamePlate.fontSize;

        OnPlateDisplayTypeChanged += UpdatePlateDisplayType;
        UpdatePlateDisplayType(m_PlateDisplayType);
    }
    protected override void OnDestroy()
    {
        OnPlateDisplayTypeChanged -= UpdatePlateDisplayType;
        base.OnDestroy();
    }
    public void UpdateHealthBars(float a_CurrentHP, int a_CurrentEnergy = 0)
	{
		m_CurrentHealth = a_CurrentHP;
		m_CurrentEnergy = a_CurrentEnergy;
		// Current HP rounds up so a partial block still shows: 0.35 HP gives ceil(1.17) = 2. Max
		// HP rounds the same way as in InfoInitialize, so the split between health and energy
		// slots matches.
		int healthBlocks = Mathf.CeilToInt(a_CurrentHP / 0.300f);
        int fullHealthBlocks = Mathf.RoundToInt(m_MaxHealth / 0.300f);

		for(int i = 0; i < m_HealthBlockCount; i++)
		{
			if(i < fullHealthBlocks)
			{
				m_HealthBlockList[i].SetActive(i < healthBlocks);
			}
			else
			{
				// Energy slot k = i - fullHealthBlocks shows while energy > k: with 3 health
				// blocks and energy 1, i = 3 shows and i = 4 hides.
				m_HealthBlockList[i].SetActive(a_CurrentEnergy > i - fullHealthBlocks);
			}
		}
	}
	
	public void OnStunStateChanged(bool a_Stunned, float a_CooldownTime)
	{
		if (a_Stunned)
		{
			OnStunned(a_CooldownTime);
		}
		else
		{
			RemoveStunned();
		}
	}
	
	/// <summary>
	/// Sets the name and every block child to 0.4 alpha, then shows the stun time in the cooldown
	/// label.
	/// </summary>
	private void OnStunned (float a_StunDuration)
	{
		Color col = m_NamePlate.color;
        col.a = DISABLED_ALPHA;
        m_NamePlate.color = col;

        for (int i = 0; i < m_HealthBlockList.Length; i++)
        {
            Color blockCol = m_HealthBlockList[i].GetComponent<UIWidget>().color;
            blockCol.a = DISABLED_ALPHA;
            m_HealthBlockList[i].GetComponent<UIWidget>().color = blockCol;
		}
		SetCooldownRealtime(a_StunDuration);
	}
	
	/// <summary>
	/// Restores full alpha, hides the disabled sprite when one is assigned, and hides the cooldown.
	/// </summary>
	private void RemoveStunned()
	{
        if (m_DisabledSprite != null)
        {
            m_DisabledSprite.gameObject.SetActive(false);
        }
        Color col = m_NamePlate.color;
        col.a = 1;
        m_NamePlate.color = col;

        for (int i = 0; i < m_HealthBlockList.Length; i++)
        {
            Color blockCol = m_HealthBlockList[i].GetComponent<UIWidget>().color;
            blockCol.a = 1;
            m_HealthBlockList[i].GetComponent<UIWidget>().color = blockCol;
		}
		m_CooldownParent.SetActive(false);
	}
	
	/// <summary>
	/// The new blocks are parented to the plate itself rather than the grid, so they are placed by
	/// hand around a centre. With 5 blocks, middle = 16 * 5 / 2 = 40, giving x offsets -40, -24,
	/// -8, 8 and 24. The last stored HP and energy are then reapplied.
	/// </summary>
	public void AdjustHealthBlocks(int a_Energy = 0)
	{
		m_HealthBlockCount = Mathf.RoundToInt(m_MaxHealth / 0.300f) + a_Energy;
		int middle = m_Spaceing * m_HealthBlockCount / 2;
		for (int i =0; i< m_HealthBlockList.Length; i++)
		{
			Destroy(m_HealthBlockList[i].transform.parent.gameObject);
		}
		m_HealthBlockList = new GameObject[m_HealthBlockCount];
		for (int i = 0; i < m_HealthBlockCount; i++)
        {
			GameObject temp = (GameObject)GameObject.Instantiate(m_HealthBlockPrefab);
			temp.transform.parent = transform;
			temp.transform.localScale = Vector3.one;
			temp.transform.localPosition = m_HealthBlockPrefab.transform.localPosition + new Vector3(-middle + m_Spaceing * i, 0, 0);
			temp.SetActive(true);
			if(i < Mathf.RoundToInt(m_MaxHealth / 0.300f))
			{
	            m_HealthBlockList[i] = temp.transform.GetChild(0).gameObject;
	            m_HealthBlockList[i].GetComponent<UIWidget>().color = TeamColorPicker.GetPlayerColor(m_TargetTransform.GetComponent<TowerNode_Building>().m_PieceColor,
					m_TargetTransform.GetComponent<TowerNode_Building>().m_RaceType);
			}
			else
			{
				temp.GetComponent<UIWidget>().color = Constants.UI_COLOUR_ENERGY_DISABLED;
	            m_HealthBlockList[i] = temp.transform.GetChild(0).gameObject;
	            m_HealthBlockList[i].GetComponent<UIWidget>().color = Constants.UI_COLOUR_ENERGY_ENABLED;
			}
        }
		
		UpdateHealthBars(m_CurrentHealth, m_CurrentEnergy);
	}

	public void AdjustSize(float a_Percentage) 
	{
		// The scale includes the display factor but the font size does not. The uniform scale
		// replaces HALFWAY's separate half-height y.
		transform.localScale = m_InitialLocalScale * m_DisplayTypeFactor * a_Percentage;
		m_NamePlate.fontSize = Mathf.RoundToInt(m_InitialFontSize * a_Percentage);
	}
	
	protected void SetCooldownRealtime(float a_TimeLeft)
	{
		m_CooldownParent.SetActive(true);
		// Rounds up for display: 2.1 shows as "3s" in real time, or "3 turn(s)" in turn-based
		// play.
		if(GameManager.GetInstance().m_GameRules.m_TurnBased)
		{
			m_CooldownLabel.text = new StringBuilder().Append(Mathf.CeilToInt(a_TimeLeft)).Append(" turn(s)").ToString();
		}
		else
		{
			StringBuilder builder = new StringBuilder();
			m_CooldownLabel.text = builder.Append(Mathf.CeilToInt(a_TimeLeft)).Append("s").ToString();
		}
	}
	
	
	
	
	private void UpdatePlateDisplayType(PlateDisplayType a_NewType)
	{
		switch(a_NewType)
		{
			case PlateDisplayType.NORMAL:
			
				gameObject.SetActive(true);
				m_NamePlate.gameObject.SetActive(true);
				m_DisplayTypeFactor = 1;

                AdjustSize(1);
                break;
			case PlateDisplayType.HALFWAY:
			
		        gameObject.SetActive(true);
				m_NamePlate.gameObject.SetActive(false);
                m_DisplayTypeFactor = 0.7f;
                // Width and depth shrink to 0.7 while height halves.
                transform.localScale = new Vector3(m_DisplayTypeFactor * m_InitialLocalScale.x, 0.5f * m_InitialLocalScale.y, m_DisplayTypeFactor * m_InitialLocalScale.z);
				break;
			case PlateDisplayType.HIDDEN:
			
				// Hiding keeps the previous m_DisplayTypeFactor.
				gameObject.SetActive(false);
            	break;
		}
	}

	public void BarracksUnitTowerCountChanged()
	{
		TowerNode_Building tower = m_TargetTransform.GetComponent<TowerNode_Building>();
		// PlayerID is one-based against m_PlayerList: player 1 is index 0.
		int counted = GameManager.Instance.m_PlayerList[tower.m_HitPoints.PlayerID - 1].NumSpawnerUnitsRemaining(tower.GetComponent<Spawner>());
		StringBuilder builder = new StringBuilder();
		// The denominator is a fixed 5.
		builder.Append(counted.ToString()).Append("/").Append(5);
		m_UnitsLabel.text = builder.ToString();

		m_UnitsParent.SetActive(true);
	}

}      
