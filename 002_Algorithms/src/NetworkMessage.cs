/*
 * Pairs a message string with a one-byte module ID.
 */
using UnityEngine;

public struct NetworkMessage
{
    public string m_Message;
    public byte m_ModuleID;

    public NetworkMessage(string a_Message, byte a_ModuleID)
    {
        m_Message = a_Message;
        m_ModuleID = a_ModuleID;
    }
}
