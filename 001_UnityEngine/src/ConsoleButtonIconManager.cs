/*
 * Chooses controller button icons for UI elements from inspector-filled tables, each entry pairing
 * a JoystickButton with an atlas sprite name and a Sprite. SetSpriteIcon hands the shared lookup
 * an atlas and a table for UISprite targets. SetImageIcon hands it a table for
 * UnityEngine.UI.Image targets. Both public setters read the Shield atlas and the Shield table.
 */
using UnityEngine;

public class ConsoleButtonIconManager : MonoBehaviourSingleton<ConsoleButtonIconManager> 
{
	public enum ConsoleType
	{
		None,
		XBOX_ONE,
		PS4,
		WII_U,
		SHIELD,
	}

	public UIAtlas m_XboxOneAtlas;
	public UIAtlas m_PS4Atlas;
	public UIAtlas m_WiiUAtlas;
	public UIAtlas m_ShieldAtlas;

	public ConsoleButtonIconData[] m_XboxOneButtonIcons;
	public ConsoleButtonIconData[] m_PS4ButtonIcons;
	public ConsoleButtonIconData[] m_WiiUButtonIcons;
	public ConsoleButtonIconData[] m_ShieldButtonIcons;

	public ConsoleType m_OverrideType;

	public void SetSpriteIcon(UISprite a_Sprite, JoystickButton a_Button)
	{
		LookForAndSetSprite (a_Sprite, a_Button, m_ShieldAtlas, m_ShieldButtonIcons);
	}

	/// <summary>
	/// Scans the table linearly without breaking, so if a button appears twice the last entry wins;
	/// when nothing matches, the sprite is left untouched.
	/// </summary>
	protected static void LookForAndSetSprite(UISprite a_Sprite, JoystickButton a_Button, UIAtlas a_Atlas, ConsoleButtonIconData[] a_IconData)
	{
		foreach(ConsoleButtonIconData bData in a_IconData)
		{
			if(bData.m_ButtonType == a_Button)
			{
				a_Sprite.atlas = a_Atlas;
				a_Sprite.spriteName = bData.m_SpriteName;
			}
		}
	}

	public void SetImageIcon(UnityEngine.UI.Image a_Image, JoystickButton a_Button)
	{
		LookForAndSetImage (a_Image, a_Button, m_ShieldButtonIcons);
	}
	
	protected static void LookForAndSetImage(UnityEngine.UI.Image a_Image, JoystickButton a_Button, ConsoleButtonIconData[] a_IconData)
	{
		foreach(ConsoleButtonIconData bData in a_IconData)
		{
			if(bData.m_ButtonType == a_Button)
			{
				a_Image.sprite = bData.m_Sprite;
			}
		}
	}
}

[System.Serializable]
public class ConsoleButtonIconData
{
	public JoystickButton m_ButtonType;
	public string m_SpriteName;
	public Sprite m_Sprite;
}
