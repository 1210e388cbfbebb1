using System;
using UnityEngine;

public abstract class adv_DialogueNode
{
	protected adv_DialogueTree m_Tree; //!<	The dialogue tree we are a part of
	protected int m_Sibling;			//!<	Next node index to process

	/// <summary>
	/// The base node does nothing here and FinishedProcessing returns true, so it completes at
	/// once.
	/// </summary>
	public virtual void Process()
	{
	}

	/// <summary>
	/// GetNext returns this index unless a subclass overrides it.
	/// </summary>
	public void SetNext(int a_Next)
	{
		m_Sibling = a_Next;
	}

    //	Write the node out to XML
	public virtual string ToXML()
	{
		return String.Empty;
	}

    //	Get the index of the next sibling node to process
    //	@returns <int>
	public virtual int GetNext()
	{
		return m_Sibling;
	}
	public virtual bool FinishedProcessing()
	{
		return true;
	}
	public virtual void Reset()
	{
	}
}
