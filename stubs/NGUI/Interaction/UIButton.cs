// Stand-in for NGUI's UIButton: a clickable button that runs its onClick list while enabled.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A button: on click (the OnClick message) it runs its onClick list if enabled.</summary>
public class UIButton : UIButtonColor
{
	/// <summary>The button being clicked while its onClick list runs.</summary>
	public static UIButton current;

	/// <summary>What a click runs.</summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// Whether the button can be clicked: the component is enabled and its collider is present and
	/// enabled. Setting it switches the collider and the disabled tint.
	/// </summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			Collider _Collider = GetComponent<Collider>();
			return _Collider != null && _Collider.enabled;
		}
		set
		{
			if (isEnabled == value)
			{
				return;
			}
			Collider _Collider = GetComponent<Collider>();
			if (_Collider != null)
			{
				_Collider.enabled = value;
			}
			else
			{
				enabled = value;
			}
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>NGUI message: runs onClick when enabled.</summary>
	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}
}
