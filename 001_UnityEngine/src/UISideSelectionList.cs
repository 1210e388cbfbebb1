/*
 * Lets the user step through a list of strings with previous and next buttons or the left and
 * right arrow keys, and shows the chosen string in a label. The Index setter is the single point
 * of change: it wraps or clamps the new value, and when the value differs it refreshes the label
 * and arrow colliders and runs the onChange delegates. The value property maps between the chosen
 * string and the index.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISideSelectionList : UIWidgetContainer
{
    int m_Index = 0;
    public int m_StartingIndex = 0;
    /// <summary>
    /// Set by any assignment to Index, so Awake does not overwrite an index that was chosen before
    /// it ran.
    /// </summary>
    bool m_HasSetIndex = false;

    public UILabel m_SelectedLabel;
    public List<string> m_PossibleOptions;

    public GameObject m_PrevButton;
    public GameObject m_NextButton;

    public bool m_LoopAround = true;

    [HideInInspector]
    public List<EventDelegate> onChange;

    public int Index
    {
        get
        {
            return m_Index;
        }
        set
        {
            m_HasSetIndex = true;

            // Any value below zero or at or above Count is treated the same way, however far out
            // of range: with 5 options and looping, -1 becomes 4 and 5 becomes 0; without looping
            // they become 0 and 4.
            if (value < 0)
            {
                if(m_LoopAround)
                {
                    value = m_PossibleOptions.Count - 1;
                }
                else
                {
                    value = 0;
                }
            }
            else if (value >= m_PossibleOptions.Count)
            {
                if(m_LoopAround)
                {
                    value = 0;
                }
                else
                {
                    value = m_PossibleOptions.Count - 1;
                }
            }

            // Assigning the current index again changes nothing and fires no onChange.
            if(m_Index != value)
            {
                m_Index = value;
                UpdateDisplay();

                EventDelegate.Execute(onChange);
            }
        }
    }

    public string value
    {
        get
        {
            return m_PossibleOptions[this.Index];
        }
        set
        {
            // Selects the first option equal to the string. A string not in the list leaves the
            // index unchanged.
            for (int _Index = 0; _Index < m_PossibleOptions.Count; _Index++)
            {
                if (m_PossibleOptions[_Index] == value)
                {
                    this.Index = _Index;
                    return;
                }
            }
        }
    }

    // Use this for initialization
    void Awake()
    {
        if (!m_HasSetIndex)
        {
            this.Index = this.m_StartingIndex;
        }

        // Called again because the Index setter refreshes only on a change, and a starting index
        // of 0 matches the initial m_Index.
        UpdateDisplay();
    }

    void OnKey(KeyCode a_KeyCode)
    {
        if (a_KeyCode == KeyCode.RightArrow)
        {
            this.SelectNext();
        }
        else if(a_KeyCode == KeyCode.LeftArrow)
        {
            this.SelectPrev();
        }
    }

    private void UpdateDisplay()
    {
        if(m_SelectedLabel != null)
        {
            m_SelectedLabel.text = this.value;
        }

        // Without looping, an arrow's collider is switched off at the matching end of the list so
        // the arrow cannot be clicked. With looping, both arrows stay on.
        if (!m_LoopAround)
        {
            if (this.Index == 0)
            {
                this.SetArrowEnabled(m_PrevButton, false);
            }
            else
            {
                this.SetArrowEnabled(m_PrevButton, true);
            }

            if (this.Index >= m_PossibleOptions.Count - 1)
            {
                this.SetArrowEnabled(m_NextButton, false);
            }
            else
            {
                this.SetArrowEnabled(m_NextButton, true);
            }
        }
        else
        {
            SetArrowEnabled(m_PrevButton, true);
            SetArrowEnabled(m_NextButton, true);

        }
    }

    void SetArrowEnabled(GameObject a_Arrow, bool a_Enabled)
    {
        if (a_Arrow != null && a_Arrow.GetComponent<Collider>() != null)
        {
            a_Arrow.GetComponent<Collider>().enabled = a_Enabled;
        }
    }

    public void SelectNext()
    {
        this.Index++;
    }

    public void SelectPrev()
    {
        this.Index--;
    }
}
