using UnityEngine;

/// <summary>
/// Base of a component that lives once in a scene. Instance gives the live component of type T,
/// or null while the scene holds none (callers test it against null, and some wait for it).
/// </summary>
public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// The registered component; the first to wake keeps it. A destroyed one reads as null.
	/// </summary>
	public static T m_Instance;

	/// <summary>
	/// The live component of type T: the registered one, else the first found in the scene, else null.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<T>();
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// Registers this component unless another live one is already registered.
	/// </summary>
	protected virtual void Awake()
	{
		if (m_Instance == null)
		{
			m_Instance = this as T;
		}
	}
}
