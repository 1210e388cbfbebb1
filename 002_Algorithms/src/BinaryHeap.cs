using System;
using System.Collections.Generic;

/// <summary>
/// Binary heap ordered by a comparison: Pop gives the item that compares greatest, so a
/// comparison that answers 1 for the cheaper node makes it pop the cheapest first.
/// </summary>
public class BinaryHeap<T> : Heap<T>
{
	/// <summary>
	/// An empty heap ordered by a_Comparison.
	/// </summary>
	public BinaryHeap(Comparison<T> a_Comparison) : base(Comparer<T>.Create((a_First, a_Second) => a_Comparison(a_Second, a_First)))
	{
	}

	/// <summary>
	/// Number of items held.
	/// </summary>
	public int Size
	{
		get { return Count; }
	}

	/// <summary>
	/// Adds an item.
	/// </summary>
	public void Insert(T a_Item)
	{
		Push(a_Item);
	}
}
