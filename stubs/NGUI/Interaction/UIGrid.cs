// Stand-in for NGUI's UIGrid: places its children on a grid of fixed cells on Reposition.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its children out in fixed-size cells, row by row or column by column.</summary>
public class UIGrid : UIWidgetContainer
{
	/// <summary>Which way the cells run first.</summary>
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	/// <summary>Order of the children.</summary>
	public enum Sorting
	{
		None,
		Alphabetic,
	}

	/// <summary>Which way the cells run first.</summary>
	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Order of the children.</summary>
	public Sorting sorting = Sorting.None;
	/// <summary>Cells per line before wrapping (0 = one line).</summary>
	public int maxPerLine = 0;
	/// <summary>Cell width.</summary>
	public float cellWidth = 200f;
	/// <summary>Cell height.</summary>
	public float cellHeight = 200f;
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
		if (sorting == Sorting.Alphabetic)
		{
			_List.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		return _List;
	}

	/// <summary>Places each child at its cell (x right, y down from this object's origin).</summary>
	[ContextMenu("Execute")]
	public virtual void Reposition()
	{
		m_Reposition = false;
		List<Transform> _List = GetChildList();
		int x = 0;
		int y = 0;
		foreach (Transform _Child in _List)
		{
			float _Depth = _Child.localPosition.z;
			_Child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, _Depth)
				: new Vector3(cellWidth * y, -cellHeight * x, _Depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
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
