// Stand-in for NGUI's UIButton: a button that can be switched on and off (collider and disabled tint) and runs its onClick list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A button that can be switched on and off.</summary>
public class UIButton : UIButtonColor
{
	/// <summary>What a click runs (the handlers the scene wires).</summary>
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

	/// <summary>NGUI message: the object was clicked; an enabled button runs its onClick list.</summary>
	protected virtual void OnClick()
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}
