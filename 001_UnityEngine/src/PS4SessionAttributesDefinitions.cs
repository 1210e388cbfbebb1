/*
 * Persistent singleton that exposes a list of session attribute definitions set in the Inspector.
 * The getter returns the live list, so callers can modify it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PS4SessionAttributesDefinitions : MonoBehaviourSingletonPersistent<PS4SessionAttributesDefinitions>
{
	[SerializeField]
	private List<PS4SessionAttribute> m_AttributeDefinitions = new List<PS4SessionAttribute>();

	public List<PS4SessionAttribute> AttributeDefinitions
	{
		get
		{
			return this.m_AttributeDefinitions;
		}
	}
}
