// Stand-in for NGUI's UIButton: a button that can be switched on and off (collider and disabled tint).
using UnityEngine;

/// <summary>A button that can be switched on and off.</summary>
public class UIButton : UIButtonColor
{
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
}
