/*
 * Returns the mean absolute sample value times 1024; an empty array yields NaN from 0/0.
 */
using UnityEngine;

public class AudioMeasure
{
	public static float GetDBValue( float[] a_Samples )
	{
		float l_MeanValue = 0.0f;
		foreach( float l_Sample in a_Samples )
		{
			l_MeanValue += Mathf.Abs( l_Sample );
		}

		l_MeanValue = l_MeanValue / (float)a_Samples.Length;
		
		return l_MeanValue * 1024.0f;
	}
}
