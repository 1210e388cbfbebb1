/*
 * Runs a connection with no socket: outgoing bytes are decoded with NETWORK_ENCODING and handed to
 * a string callback, and strings passed to RecieveMessage go straight into the base class's
 * ProcessMessage. ConnectTo takes that callback as its first connection argument, marks the module
 * connected at once and calls OnConnected(null).
 */
using System;
using System.Diagnostics;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class OfflineModule : BaseTCPModule
{
    public OfflineModule(ServerRole a_Role, byte a_ModuleID, Action<double> a_PingRecievedCallback = null, Action<ServerRole> a_DisconnectEventCallback = null, Action<ServerRole> a_ConnectedEventCallback = null) : base(a_Role, a_ModuleID, a_PingRecievedCallback, a_DisconnectEventCallback, a_ConnectedEventCallback)
    {

    }

    public override void Connect(params object[] a_ConnectionInfo)
    {
        base.Connect(a_ConnectionInfo);
    }

    protected override void OnConnected(IAsyncResult a_Result)
    {
        base.OnConnected(a_Result);
    }

    /// <summary>
    /// Set by ConnectTo; while it is null, BeginDataTransfer drops outgoing data.
    /// </summary>
    protected System.Action<string> SendCallback;
    protected override void ConnectTo(params object[] a_ConnectionInfo)
    {
        // The "as" cast yields null for any other argument type, yet the module still reports
        // itself connected.
        SendCallback = a_ConnectionInfo[0] as Action<string>;

        NetworkInstance.m_AttemptingConnection = false;
        m_Connected = true;
        Debug.LogError("[NETWORK]: Offline Server connected");
        OnConnected(null);
    }

    public override void ShutdownModule()
    {
        // Only the flags change; SendCallback stays set, so later sends are still delivered.
        m_ShutdownEventTriggered = true;
        m_Connected = false;
    }

    public override void BeginDataTransfer(byte[] a_BytesToSend)
    {
        if(SendCallback != null)
        {
            SendCallback(NETWORK_ENCODING.GetString(a_BytesToSend, 0, a_BytesToSend.Length));
        }
    }

    public override void ReceiveCallback(IAsyncResult a_Result)
    {
    }

    /// <summary>
    /// The ref passes this parameter's local copy, so changes made by ProcessMessage never reach
    /// the caller's string.
    /// </summary>
    public void RecieveMessage(string a_Message)
    {
        ProcessMessage(ref a_Message);
    }
}
