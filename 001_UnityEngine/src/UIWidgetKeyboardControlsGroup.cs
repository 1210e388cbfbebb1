/*
 * A keyboard-controls widget that builds a member list each time it is enabled and calls
 * SetControlsGroup on every member, so each member references this group. The list is either every
 * UIWidgetKeyboardControls returned by GetComponentsInChildren, which includes components on this
 * object and so this group itself, or the manual list assigned in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWidgetKeyboardControlsGroup : UIWidgetKeyboardControls
{
    [SerializeField]
    List<UIWidgetKeyboardControls> m_ManualKeyboardControlsList;
    [SerializeField]
    bool m_AutoManagedList = true;

    List<UIWidgetKeyboardControls> m_FinalKeyboardControlsList;

    void OnEnable()
    {
        RefreshKeyboardControlsList();
    }

    void RefreshKeyboardControlsList()
    {
        m_FinalKeyboardControlsList = new List<UIWidgetKeyboardControls>();

        if (m_AutoManagedList)
        {
            UIWidgetKeyboardControls[] _PossibleKeyboardControls = GetComponentsInChildren<UIWidgetKeyboardControls>();

            for (int _Index = 0; _Index < _PossibleKeyboardControls.Length; _Index++)
            {
                m_FinalKeyboardControlsList.Add(_PossibleKeyboardControls[_Index]);
            }
        }
        else
        {
            // Manual mode uses the serialized list object itself rather than a copy.
            m_FinalKeyboardControlsList = m_ManualKeyboardControlsList;
        }

        for (int _Index = 0, _Length = m_FinalKeyboardControlsList.Count; _Index < _Length; _Index++)
        {
            m_FinalKeyboardControlsList[_Index].SetControlsGroup(this);
        }
    }
}
