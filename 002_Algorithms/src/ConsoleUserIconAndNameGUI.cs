/*
 * Shows a console user's name, icon or both by switching a label and a texture on or off. Each
 * reference is optional, and a missing one is skipped, so the component works with either piece
 * wired up. Each Show overload hides whichever piece it is not given.
 */
using UnityEngine;

public class ConsoleUserIconAndNameGUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_Label;
    [SerializeField]
    private UITexture m_Texture;

    /// <summary>
    /// When true, Awake calls Hide, so nothing is visible until one of the Show overloads is
    /// called.
    /// </summary>
    [SerializeField]
    private bool m_HideOnAwake = true;

    private void Awake()
    {
        if (m_HideOnAwake)
        {
            Hide();
        }
    }

    public void Hide()
    {
        if (m_Label != null)
        {
            m_Label.gameObject.SetActive(false);
        }

        if (m_Texture != null)
        {
            m_Texture.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This is the name-only form: the texture is turned off so an icon from an earlier call does
    /// not stay on screen.
    /// </summary>
    public void Show(string a_ConsoleUserName)
    {
        if (m_Label != null)
        {
            m_Label.gameObject.SetActive(true);
            m_Label.text = a_ConsoleUserName;
        }

        if (m_Texture != null)
        {
            m_Texture.gameObject.SetActive(false);
        }
    }

    public void Show(Texture a_ConsoleUserIcon)
    {
        if (m_Label != null)
        {
            m_Label.gameObject.SetActive(false);
        }

        if (m_Texture != null)
        {
            m_Texture.gameObject.SetActive(true);
            m_Texture.mainTexture = a_ConsoleUserIcon;
        }
    }

    /// <summary>
    /// Both pieces are activated, and each argument is assigned exactly as given.
    /// </summary>
    public void Show(string a_ConsoleUserName, Texture a_ConsoleUserIcon)
    {
        if (m_Label != null)
        {
            m_Label.gameObject.SetActive(true);
            m_Label.text = a_ConsoleUserName;
        }

        if (m_Texture != null)
        {
            m_Texture.gameObject.SetActive(true);
            m_Texture.mainTexture = a_ConsoleUserIcon;
        }
    }
}
