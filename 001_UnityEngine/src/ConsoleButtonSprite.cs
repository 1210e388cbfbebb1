/*
 * Sets this object's controller button icon through the singleton icon manager, once in Awake and
 * again whenever ReAssign is called.
 */
using UnityEngine;

public class ConsoleButtonSprite: MonoBehaviour 
{
	protected UISprite m_Sprite;
	protected UnityEngine.UI.Image m_Image;

	public JoystickButton m_ButtonType;

	private void Awake()
	{
		UpdateSprite();
	}
	
	/// <summary>
	/// Does nothing while no manager exists; a UISprite takes priority, and the Image is only
	/// looked up when none is found.
	/// </summary>
	private void UpdateSprite()
	{
		if(MonoBehaviourSingleton<ConsoleButtonIconManager>.Instance != null)
		{
			if(m_Sprite == null)
			{
				m_Sprite = GetComponent<UISprite>();
			}
			if(m_Sprite != null)
			{
				MonoBehaviourSingleton<ConsoleButtonIconManager>.Instance.SetSpriteIcon(m_Sprite, m_ButtonType);
			}
			else 
			{
				if(m_Image == null)
				{
					m_Image = GetComponent<UnityEngine.UI.Image>();
				}
				if(m_Image != null)
				{
					MonoBehaviourSingleton<ConsoleButtonIconManager>.Instance.SetImageIcon(m_Image, m_ButtonType);
				}
			}
		}
	}

	public void ReAssign()
	{
		UpdateSprite ();
	}
}
