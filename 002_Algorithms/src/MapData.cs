/*
 * Serializable description of a level's terrain: a height map kept as a list of float arrays and a
 * collision map as a list of byte arrays, each with its own width and depth, plus the world width
 * and depth they cover. The XmlArray attributes set the element names used when the lists are
 * written with XmlSerializer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class MapData
{
	public string m_MapName;
	public int m_HeightMapWidth;
	public int m_HeightMapDepth;
	[XmlArray("HeightMapPoints")]
	public List<float[]> m_HeightMap;
	public int m_CollisionMapWidth;
	public int m_CollisionMapDepth;
	[XmlArray("HeightMapValues")]
	public List<byte[]> m_CollisionMap;
	public float m_WorldBoundsWidth = 1;
	public float m_WorldBoundsDepth = 1;

	public MapData()
	{
	}

	public MapData( string a_MapName, int a_HeightMapWidth, int a_HeightMapDepth, List<float[]> a_HeightMap, int a_CollisionMapWidth, int a_CollisionMapDepth, List<byte[]> a_CollisionMap, float a_WorldBoundsWidth, float a_WorldBoundsDepth )
	{
		m_MapName = a_MapName;
		m_HeightMapWidth = a_HeightMapWidth;
		m_HeightMapDepth = a_HeightMapDepth;
		m_HeightMap = a_HeightMap;
		m_CollisionMapWidth = a_CollisionMapWidth;
		m_CollisionMapDepth = a_CollisionMapDepth;
		m_CollisionMap = a_CollisionMap;
		m_WorldBoundsWidth = a_WorldBoundsWidth;
		m_WorldBoundsDepth = a_WorldBoundsDepth;
	}
}
