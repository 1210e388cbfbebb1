/*
 * Runs a small ballista mini-game. Start resets it into the playing state, and from then on
 * GameUpdate runs every frame. While playing, it spawns lizard knights on a shrinking interval,
 * points the ballista where the camera looks, and fires a projectile when the mouse button is
 * released. A lizard entering this object's trigger ends the game. After a five-second pause,
 * GameEnd swaps back to the tower cameras. m_SpawnTicker is shared: it times spawns while playing
 * and times the game-over pause afterwards.
 */
using UnityEngine;

public class VR_BallistaGameManager : MonoBehaviour
{
	public GameObject[] m_SpawnPoints;
	public VR_LizardKnightUnit m_LizardKnightPrefab;

	public GameObject m_Projectile;

	public GameObject m_BallistaTurn;
	public GameObject m_BallistaTilt;
	public GameObject m_BallistaProjectile;

	public GameObject m_CameraLook;

	public UILabel m_ScoreLabel;

	public MoveCameraToTowerScript m_BaseTowerCamera;
	public MoveCameraToTowerScript[] m_TowerCameras;

	protected int m_Score;
	protected float m_PlayTime;

	/// <summary>
	/// 0 = menu
	/// 1 = game
	/// 2 = lost
	/// </summary>
	protected int m_GameState;

	/// <summary>
	/// Seconds between spawns; GameStart sets it to 5 and each spawn multiplies it by 0.95.
	/// </summary>
	protected float m_SpawnSpread;
	protected float m_SpawnTicker;

	private bool m_ButtonDown;

	// Use this for initialization
	void Start ()
	{
		GameStart();
	}

	// Update is called once per frame
	void Update ()
	{
		GameUpdate();
	}

	public void GameStart()
	{
		m_Score = 0;
		m_PlayTime = 0f;
		m_GameState = 1;

		m_SpawnSpread = 5f;
		m_SpawnTicker = 0f;

		for (int i=0; i<m_TowerCameras.Length; i++)
		{
			m_TowerCameras[i].gameObject.SetActive(false);
		}
	}

	public void GameEnd()
	{
		for (int i=0; i<m_TowerCameras.Length; i++)
		{
			m_TowerCameras[i].gameObject.SetActive(true);
		}

		m_GameState = 0;

		m_BaseTowerCamera.ActivateNow();
	}

	public void KilledLizard()
	{
		if (m_GameState == 1)
		{
			m_Score++;

			m_ScoreLabel.text = "Lizards: " + m_Score;
		}
	}

	public void LizardReachedTower()
	{
		if (m_GameState != 1)
		{
			return;
		}

		m_GameState = 2;
		// Reused here as the game-over timer that GameUpdate checks against 5 seconds.
		m_SpawnTicker = 0f;

		m_ScoreLabel.text = "Lizards: " + m_Score + " - Game Over";
	}

	public void GameUpdate()
	{
		if (m_GameState == 1)
		{
			m_PlayTime += Time.deltaTime;
			m_SpawnTicker += Time.deltaTime;
			// When the ticker reaches the spread, SpawnLizard zeroes the ticker, so at most one
			// lizard spawns per frame.
			if (m_SpawnTicker >= m_SpawnSpread)
			{
				SpawnLizard();
			}

			Vector3 _LookEulers = m_CameraLook.transform.eulerAngles;
			// Yaw goes to the turn part and pitch to the tilt part, so the two pivots split the
			// camera's rotation.
			m_BallistaTurn.transform.eulerAngles = new Vector3(0f, _LookEulers.y, 0f);
			m_BallistaTilt.transform.localEulerAngles = new Vector3(_LookEulers.x, 0f, 0f);

			// Fires on the release frame: the button was down last frame and is up now, so holding
			// it does not shoot repeatedly.
			if (!Input.GetMouseButton(0) && m_ButtonDown)
			{
				ShootProjectile();
			}
			m_ButtonDown = Input.GetMouseButton(0);
		}
		else if (m_GameState == 2)
		{
			m_SpawnTicker += Time.deltaTime;
			// State 0 has no branch, so the game stays idle after GameEnd.
			if (m_SpawnTicker > 5f)
			{
				GameEnd();
			}
		}
	}

	private void ShootProjectile()
	{
		GameObject _Projectile = Instantiate(m_Projectile);
		_Projectile.transform.position = m_BallistaProjectile.transform.position;
		_Projectile.transform.forward = m_BallistaProjectile.transform.forward;
		_Projectile.SetActive(true);
		_Projectile.GetComponent<Rigidbody>().velocity = _Projectile.transform.forward * 30f;
	}

	private void SpawnLizard()
	{
		m_SpawnTicker = 0f;
		// For example, the gaps go 5, 4.75, 4.5125 seconds, shrinking geometrically toward zero.
		m_SpawnSpread *= 0.95f;

		GameObject _Lizard = Instantiate(m_LizardKnightPrefab.gameObject);
		VR_LizardKnightUnit _LizardUnit = _Lizard.GetComponent<VR_LizardKnightUnit>();

		Transform _SpawnPoint = m_SpawnPoints[Random.Range(0, m_SpawnPoints.Length)].transform;

		_Lizard.transform.position = _SpawnPoint.position;
		// Faces the lizard toward this manager's position, since the lizard moves along its own
		// forward axis.
		_Lizard.transform.forward = this.transform.position - _SpawnPoint.position;

		_Lizard.SetActive(true);
		_LizardUnit.Attack();
	}

	private void OnTriggerEnter(Collider collider)
	{
		VR_LizardKnightUnit _Lizard = collider.gameObject.GetComponent<VR_LizardKnightUnit>();
		if (_Lizard != null)
		{
			LizardReachedTower();
			// The lizard is only deactivated, not destroyed or killed, so no score is added.
			collider.gameObject.SetActive(false);
		}
	}
}
