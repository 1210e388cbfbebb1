/*
 * Holds named colour swatches in a singleton that also runs in edit mode. ColourSwatchTool
 * components look up a swatch by name and apply its colours to their UI widgets.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The order of the colours matters to ColourSwatchTool: index 0 is the base colour, and 1 to 3
/// feed the hover, pressed and disabled colours (or the input's label, caret and selection
/// colours).
/// </summary>
[Serializable]
public class SwatchProperty
{
    public string m_SwatchName;
    public string m_SwatchFileName;
    public Color[] m_Colours;
}

[ExecuteInEditMode]
public class ColourSwatchManager : MonoBehaviourSingleton<ColourSwatchManager>
{
	public SwatchProperty[] m_Swatches;

    /// <summary>
    /// A second manager destroys its own game object and leaves the existing instance in place.
    /// </summary>
    void Start ()
    {
        if (ColourSwatchManager.m_Instance != null && ColourSwatchManager.m_Instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Compares names after lowercasing both sides, so "Title" matches "TITLE". It returns the
    /// first match in array order, or null when there is none.
    /// </summary>
    public SwatchProperty GetMySwatch(string a_Name)
    {
        string _Name = a_Name.ToLower();
        foreach(SwatchProperty _Prop in m_Swatches)
        {
            if(_Prop.m_SwatchName.ToLower() == _Name)
            {
                return _Prop;
            }
        }
        return null;
    }

    Color[] ExtractColoursFromFile(string a_Text)
    {
        a_Text = a_Text.Replace(" ", string.Empty);

        List<Color> _Colours = new List<Color>();

        string[] _Lines = a_Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        foreach(string _Line in _Lines)
        {
            if (_Line.StartsWith("m_Color"))
            {
                Color _Color = Color.white;
                string[] _Parts = _Line.Split(new string[] { ":", ",", "{", "}" }, StringSplitOptions.RemoveEmptyEntries);
                for(int i = 0; i < _Parts.Length-1; ++i)
                {
                    if(_Parts[i] == "r")
                    {
                        _Color.r = float.Parse(_Parts[i+1]);
                    }
                    else if (_Parts[i] == "g")
                    {
                        _Color.g = float.Parse(_Parts[i+1]);
                    }
                    else if (_Parts[i] == "b")
                    {
                        _Color.b = float.Parse(_Parts[i+1]);
                    }
                    else if (_Parts[i] == "a")
                    {
                        _Color.a = float.Parse(_Parts[i+1]);
                    }
                }

                _Colours.Add(_Color);
            }
        }
        return _Colours.ToArray();
    }

    [ContextMenu("Load Colours From File")]
    public void LoadColours ()
    {
        Start();
	}

	/// <summary>
	/// Returns the names in array order and keeps any duplicates.
	/// </summary>
	public string[] SwatchNames()
	{
		List<string> _Names = new List<string>();
		
		foreach(SwatchProperty _Property in m_Swatches)
		{
			_Names.Add(_Property.m_SwatchName);
		}
		
		
		return _Names.ToArray();
	}
}
