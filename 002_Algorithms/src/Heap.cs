using System.Collections.Generic;

/// <summary>
/// Binary min-heap: Pop gives the item that the comparer orders first (the lowest).
/// The pathfinders keep their open lists in it.
/// </summary>
public class Heap<T>
{
	private readonly List<T> m_Items = new List<T>();
	private readonly IComparer<T> m_Comparer;

	/// <summary>
	/// An empty heap ordered by a_Comparer.
	/// </summary>
	public Heap(IComparer<T> a_Comparer)
	{
		m_Comparer = a_Comparer;
	}

	/// <summary>
	/// Number of items held.
	/// </summary>
	public int Count
	{
		get { return m_Items.Count; }
	}

	/// <summary>
	/// Removes every item.
	/// </summary>
	public void Clear()
	{
		m_Items.Clear();
	}

	/// <summary>
	/// Adds an item.
	/// </summary>
	public void Push(T a_Item)
	{
		m_Items.Add(a_Item);
		int _Child = m_Items.Count - 1;
		while (_Child > 0)
		{
			int _Parent = (_Child - 1) / 2;
			if (m_Comparer.Compare(m_Items[_Child], m_Items[_Parent]) >= 0)
			{
				break;
			}
			Swap(_Child, _Parent);
			_Child = _Parent;
		}
	}

	/// <summary>
	/// Removes and returns the lowest item.
	/// </summary>
	public T Pop()
	{
		T _Top = m_Items[0];
		int _Last = m_Items.Count - 1;
		m_Items[0] = m_Items[_Last];
		m_Items.RemoveAt(_Last);
		int _Parent = 0;
		while (true)
		{
			int _Child = _Parent * 2 + 1;
			if (_Child >= m_Items.Count)
			{
				break;
			}
			if (_Child + 1 < m_Items.Count && m_Comparer.Compare(m_Items[_Child + 1], m_Items[_Child]) < 0)
			{
				++_Child;
			}
			if (m_Comparer.Compare(m_Items[_Child], m_Items[_Parent]) >= 0)
			{
				break;
			}
			Swap(_Child, _Parent);
			_Parent = _Child;
		}
		return _Top;
	}

	private void Swap(int a_First, int a_Second)
	{
		T _Item = m_Items[a_First];
		m_Items[a_First] = m_Items[a_Second];
		m_Items[a_Second] = _Item;
	}
}
