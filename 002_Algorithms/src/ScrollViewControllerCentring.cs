/*
 * Animates a slider over 0.2 seconds toward an item's position in a grid, or by fixed 0.125
 * nudges, restarting the tween on each request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScrollViewControllerCentring : MonoBehaviour
{
	public Transform m_GridTransform;
	public UISlider m_ScrollBar;
	
	public void WasSelected(Transform a_Item)
	{
		int _SelectedItemIndex = -1;
		for (int i=0; i < m_GridTransform.childCount; ++i)
		{
			if (m_GridTransform.GetChild(i) == a_Item)
			{
				_SelectedItemIndex = i;
				break;
			}
		}
		
		if (_SelectedItemIndex != -1)
		{
			// Index over last index maps items evenly onto 0 to 1, e.g. child 2 of 5 gives 2/4 =
			// 0.5.
			float _Target = (float)_SelectedItemIndex / (m_GridTransform.childCount - 1);
			
			StopCoroutine("SetSliderToValue");
			StartCoroutine("SetSliderToValue",_Target);
		}
	}
	
	private IEnumerator SetSliderToValue(float a_Target)
	{
		float _StartingSliderValue = m_ScrollBar.value;
		float _Duration = 0.2f;
		// Real time since startup keeps the tween running when the time scale is changed or zero.
		float _StartTime = Time.realtimeSinceStartup;
		
		// Steps are cleared during the tween and reset to the child count once it lands.
		m_ScrollBar.numberOfSteps = 0;
		while((Time.realtimeSinceStartup - _StartTime) < _Duration)
		{
			float _Percentage = (Time.realtimeSinceStartup - _StartTime)/_Duration;
			m_ScrollBar.value = Mathf.Lerp(_StartingSliderValue,a_Target, _Percentage);
			yield return null;
		}
		
		m_ScrollBar.value = a_Target;
		m_ScrollBar.numberOfSteps = m_GridTransform.childCount;
	}

	public void SelectRight()
	{
		StopCoroutine("SetSliderToValue");
		StartCoroutine("SetSliderToValue",m_ScrollBar.value + 0.125f);
	}
	
	public void SelectLeft()
	{
		StopCoroutine("SetSliderToValue");
		StartCoroutine("SetSliderToValue",m_ScrollBar.value - 0.125f);
	}
}
