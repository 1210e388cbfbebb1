/*
 * Colours whichever of its button, label, sprite and input are assigned, using the swatch named
 * m_SwatchName. It runs at Start and again from the Load Colours context menu.
 */
using UnityEngine;

public class ColourSwatchTool : MonoBehaviour
{
    /// <summary>
    /// Looked up without regard to case. An unknown name leaves every colour unchanged.
    /// </summary>
    [HideInInspector]
    public string m_SwatchName;

    public UIButton m_Button;
    public UILabel m_Label;
    public UISprite m_Sprite;
    public UIInput m_Input;

    /// <summary>
    /// Each colour index is applied only when the swatch is long enough. A swatch with two colours
    /// sets the button's base and hover colours and leaves pressed and disabled as they were.
    /// </summary>
    void Start ()
    {
        SwatchProperty _Swatch = ColourSwatchManager.Instance.GetMySwatch(m_SwatchName);

        if (_Swatch != null)
        {
            if (m_Button != null)
            {
                // button colour is the local colour, the hover colour and the pressed colour
                if(_Swatch.m_Colours.Length > 0 && m_Button.tweenTarget != null && m_Button.tweenTarget.GetComponent<UIWidget>() != null)
                {
                    // The base colour goes on the widget of the button's tweenTarget, not on the
                    // button itself.
                    m_Button.tweenTarget.GetComponent<UIWidget>().color = _Swatch.m_Colours[0];
                }
                if(_Swatch.m_Colours.Length > 1)
                {
                    m_Button.hover = _Swatch.m_Colours[1];
                }
                if (_Swatch.m_Colours.Length > 2)
                {
                    m_Button.pressed = _Swatch.m_Colours[2];
                }
                if (_Swatch.m_Colours.Length > 3)
                {
                    m_Button.disabledColor = _Swatch.m_Colours[3];
                }
            }
            if (m_Label != null)
            {
                // label colour will use the first button colour
                if(_Swatch.m_Colours.Length > 0)
                {
                    m_Label.color = _Swatch.m_Colours[0];
                }
            }
            if (m_Sprite != null)
            {
                // sprite colour will use the first button colour
                if(_Swatch.m_Colours.Length > 0)
                {
                    m_Sprite.color = _Swatch.m_Colours[0];
                }
            }
            // An input uses index 0 for active text, 1 for its label, 2 for the caret and 3 for
            // selection.
            if (m_Input != null)
            {
                // input colour will set the local text colour, the label colour, the caret colour, and the selection colour
                if(_Swatch.m_Colours.Length > 0)
                {
                    m_Input.activeTextColor = _Swatch.m_Colours[0];
                }
                if(_Swatch.m_Colours.Length > 1 && m_Input.label != null)
                {
                    m_Input.label.color = _Swatch.m_Colours[1];
                }
                if(_Swatch.m_Colours.Length > 2)
                {
                    m_Input.caretColor = _Swatch.m_Colours[2];
                }
                if(_Swatch.m_Colours.Length > 3)
                {
                    m_Input.selectionColor = _Swatch.m_Colours[3];
                }
            }
        }
    }

	[ContextMenu("Load Colours")]
	public void Setup()
	{
		Start();
	}
}
