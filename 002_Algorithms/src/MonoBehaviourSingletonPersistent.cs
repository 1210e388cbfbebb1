using UnityEngine;

/// <summary>
/// Base of a manager that lives once for the whole run and is kept across scene loads.
/// Instance gives the live component of type T; where none exists yet, it creates a GameObject
/// holding one (except while the application quits, when it gives null).
/// </summary>
public abstract class MonoBehaviourSingletonPersistent<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour
{
	private static bool m_IsQuitting = false;

	/// <summary>
	/// The live component of type T, found or created.
	/// </summary>
	public static new T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<T>();
				if (m_Instance == null && !m_IsQuitting)
				{
					// AddComponent runs Awake, which registers the new component.
					T _Created = new GameObject(typeof(T).Name).AddComponent<T>();
					if (m_Instance == null)
					{
						m_Instance = _Created;
					}
				}
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// Registers this component and keeps its root across scene loads; a second one is destroyed.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (m_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(transform.root.gameObject);
	}

	/// <summary>
	/// Clears the registration when the registered component goes.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	/// <summary>
	/// From now on Instance creates nothing, so teardown code finds a gone manager null.
	/// </summary>
	protected virtual void OnApplicationQuit()
	{
		m_IsQuitting = true;
	}
}
