// Stand-in for NGUI's UIGrid: places its children in a row of fixed cells on Reposition (NGUI's default arrangement).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its children out in fixed-size cells, in one horizontal row.</summary>
public class UIGrid : UIWidgetContainer
{
	/// <summary>Cell width.</summary>
	public float cellWidth = 200f;
	/// <summary>Leave inactive children out.</summary>
	public bool hideInactive = true;

	bool m_Reposition;

	/// <summary>Setting it lays the children out on the next update.</summary>
	public bool repositionNow
	{
		set
		{
			if (value)
			{
				m_Reposition = true;
				enabled = true;
			}
		}
	}

	/// <summary>The children that take a cell, in layout order.</summary>
	protected List<Transform> GetChildList()
	{
		List<Transform> _List = new List<Transform>();
		Transform _T = transform;
		for (int i = 0; i < _T.childCount; ++i)
		{
			Transform _Child = _T.GetChild(i);
			if (!hideInactive || _Child.gameObject.activeSelf)
			{
				_List.Add(_Child);
			}
		}
		return _List;
	}

	/// <summary>Places each child at its cell (x right from this object's origin).</summary>
	[ContextMenu("Execute")]
	public virtual void Reposition()
	{
		m_Reposition = false;
		List<Transform> _List = GetChildList();
		int x = 0;
		foreach (Transform _Child in _List)
		{
			_Child.localPosition = new Vector3(cellWidth * x++, 0f, _Child.localPosition.z);
		}
	}

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void Update()
	{
		if (m_Reposition)
		{
			Reposition();
		}
		enabled = false;
	}
}
