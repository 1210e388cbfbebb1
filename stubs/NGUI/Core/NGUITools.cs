// Stand-in for NGUI's NGUITools: the helper calls the game uses (active checks, child creation, random range).
using UnityEngine;

/// <summary>NGUI's static helpers.</summary>
public static class NGUITools
{
	/// <summary>A random integer from a_Min to a_Max, both included.</summary>
	public static int RandomRange(int a_Min, int a_Max)
	{
		if (a_Min == a_Max)
		{
			return a_Min;
		}
		return Random.Range(a_Min, a_Max + 1);
	}

	/// <summary>True when the behaviour exists, is enabled and its object is active in the hierarchy.</summary>
	public static bool GetActive(Behaviour a_Behaviour)
	{
		return a_Behaviour != null && a_Behaviour.enabled && a_Behaviour.gameObject.activeInHierarchy;
	}

	/// <summary>True when the object exists and is active in the hierarchy.</summary>
	public static bool GetActive(GameObject a_GameObject)
	{
		return a_GameObject != null && a_GameObject.activeInHierarchy;
	}

	/// <summary>Activates or deactivates the object.</summary>
	public static void SetActive(GameObject a_GameObject, bool a_State)
	{
		if (a_GameObject != null)
		{
			a_GameObject.SetActive(a_State);
		}
	}

	/// <summary>
	/// Instantiates a_Prefab under a_Parent with a local identity transform and the parent's layer;
	/// returns the new object.
	/// </summary>
	public static GameObject AddChild(GameObject a_Parent, GameObject a_Prefab)
	{
		GameObject _GO = Object.Instantiate(a_Prefab) as GameObject;
		if (_GO != null && a_Parent != null)
		{
			Transform _T = _GO.transform;
			_T.parent = a_Parent.transform;
			_T.localPosition = Vector3.zero;
			_T.localRotation = Quaternion.identity;
			_T.localScale = Vector3.one;
			_GO.layer = a_Parent.layer;
		}
		return _GO;
	}
}
