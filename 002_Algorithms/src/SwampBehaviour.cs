/*
 * Marks which cells of the environment grid are swamp and gives towers standing on them this
 * node's buff. Start waits for the environment manager, then builds a byte grid where 1 means a
 * downward ray found no Ground surface. It also hooks the Campaign_Lizard04 quest's bogged handler
 * onto the tower-affected event when the buff is BOGGED and the quest's BoggedEvent is not yet
 * set. Each BuffTick checks every tower's origin cell against the grid and adds the buff once to
 * towers on swamp.
 */
using UnityEngine;

public class SwampBehaviour : BaseBuffNode 
{
	private byte[] m_SwampMatrix;

	void Start()
	{
		MonoBehaviourSingleton<EnvironmentManager>.Instance.FireOnInitialisedOrNow(delegate
        {
            GenerateSwampMatrix();
			if((MonoBehaviourSingleton<CampaignQuest>.Instance as Campaign_Lizard04) && m_Type == BuffType.BOGGED &&  
				!(MonoBehaviourSingleton<CampaignQuest>.Instance as Campaign_Lizard04).BoggedEvent )
			{
				m_TowerEffectedEvent += (MonoBehaviourSingleton<CampaignQuest>.Instance as Campaign_Lizard04).OnTowerBogged;
			}
		});
	}
	
	private void GenerateSwampMatrix()
	{
		RaycastHit info = new RaycastHit();
		m_SwampMatrix = new byte[EnvironmentHelper.m_MatrixWidth * EnvironmentHelper.m_MatrixHeight];
		for(int i =0; i< EnvironmentHelper.m_MatrixWidth; i++)
		{
			// When m_XInversion is -1 the column is mirrored before storing: i = 0 is written at x
			// = 255, i = 1 at 254.
			int x = MonoBehaviourSingleton<EnvironmentManager>.Instance.m_XInversion == -1 ? 255 - i : i;
			for(int j =0; j< EnvironmentHelper.m_MatrixHeight; j++)
			{
				int y = MonoBehaviourSingleton<EnvironmentManager>.Instance.m_YInversion == -1 ? 255 - j : j;	
				
				
				// Maps the cell to a world position as a fraction of the bounds: with width 256, i
				// = 64 samples a quarter of the way across.
				float xPos = ((float)i / EnvironmentHelper.m_MatrixWidth) * EnvironmentHelper.m_WorldBounds.width + EnvironmentHelper.m_WorldBounds.x;
				float zPos = ((float)j / EnvironmentHelper.m_MatrixHeight) * EnvironmentHelper.m_WorldBounds.height - EnvironmentHelper.m_WorldBounds.y;
				// The ray starts at height 20 and runs 19.7 units down on the Ground layer only,
				// so ground must sit at or above height 0.3 to count.
				if(Physics.Raycast(new Vector3(xPos,20f, zPos),  
					Vector3.down, out info, 19.7f, 1 << LayerMask.NameToLayer("Ground")))
				{
					// Row-major layout, x + y * width; BuffTick reads with the same formula.
					m_SwampMatrix[x + y * EnvironmentHelper.m_MatrixWidth] = 0;
				}
				else
				{
					m_SwampMatrix[x + y * EnvironmentHelper.m_MatrixWidth] = 1;	
				}
			}
		}
	}
	
	public override void BuffTick()
	{
		for(int i = 0; i < GameManager.Instance.m_TowerList.Count; i++)
		{
			if(GameManager.Instance.m_TowerList[i] == null)
				continue;
			
			bool found = false;
			// The tower's OriginPoint is used directly as a grid cell, so it must lie inside the
			// matrix.
			if(m_SwampMatrix[GameManager.Instance.m_TowerList[i].OriginPoint.X + GameManager.Instance.m_TowerList[i].OriginPoint.Y * EnvironmentHelper.m_MatrixWidth] == 1)
			{
				for(int j = 0; j < GameManager.Instance.m_TowerList[i].m_Buffs.Count; j++)
				{
					if(GameManager.Instance.m_TowerList[i].m_Buffs[j].BuffType == m_Type)
					{
						found = true;	
					}
				}
				// Skipping towers that already have a buff of this type keeps each tick from
				// stacking a second copy.
				if(!found)
				{
					GameManager.Instance.m_TowerList[i].m_Buffs.Add(ApplyBuffOfType(BuffType,GameManager.Instance.m_TowerList[i],false));
					TowerEffected(GameManager.Instance.m_TowerList[i]);
				}
			}
		}
	}
	
}
