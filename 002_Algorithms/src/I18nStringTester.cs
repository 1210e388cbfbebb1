/*
 * Destroys its own game object as soon as the component wakes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class I18nStringTester : MonoBehaviour
{
    public UILabel m_Label;
    System.Collections.Generic.List<char> m_CharsNotPrintable;
    
    void Awake()
    {
         UnityEngine.Object.Destroy(this.gameObject);
    }
}
