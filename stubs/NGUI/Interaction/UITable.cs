// Stand-in for NGUI's UITable: stacks its children by their widget sizes on Reposition.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its children out in rows of a set number of columns, each cell as big as its widget.</summary>
public class UITable : UIWidgetContainer
{
	/// <summary>Children per row (0 = one row).</summary>
	public int columns = 0;
	/// <summary>Space around each cell.</summary>
	public Vector2 padding = Vector2.zero;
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

	/// <summary>Places the children left to right, rows going down, each row as tall as its tallest cell.</summary>
	[ContextMenu("Execute")]
	public virtual void Reposition()
	{
		m_Reposition = false;
		List<Transform> _List = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform _Child = transform.GetChild(i);
			if (!hideInactive || _Child.gameObject.activeSelf)
			{
				_List.Add(_Child);
			}
		}
		float x = 0f;
		float y = 0f;
		float _RowHeight = 0f;
		int _Column = 0;
		foreach (Transform _Child in _List)
		{
			UIWidget _Widget = _Child.GetComponent<UIWidget>();
			float _Width = _Widget != null ? _Widget.width : 0f;
			float _Height = _Widget != null ? _Widget.height : 0f;
			_Child.localPosition = new Vector3(x + padding.x, -(y + padding.y), _Child.localPosition.z);
			x += _Width + padding.x * 2f;
			_RowHeight = Mathf.Max(_RowHeight, _Height + padding.y * 2f);
			if (columns > 0 && ++_Column >= columns)
			{
				_Column = 0;
				x = 0f;
				y += _RowHeight;
				_RowHeight = 0f;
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
