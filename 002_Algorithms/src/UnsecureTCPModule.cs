/*
 * Implements BaseTCPModule over a plain IPv4 TCP socket using the asynchronous Begin/End socket
 * calls. ConnectTo runs on the connection thread: it replaces any previous socket, starts a
 * connect to the address and port in a_ConnectionInfo, and waits up to ten seconds. OnConnected
 * retries after 2.5 s when the socket did not connect, or else starts a receive loop in which each
 * ReceiveCallback hands bytes to ProcessDataReceived and posts the next BeginReceive. Send or
 * receive failures and zero-byte reads mark the module disconnected and raise the disconnect
 * event, and ShutdownModule sets the shutdown flag first so callbacks and retries stop.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class UnsecureTCPModule : BaseTCPModule
{
    /// <summary>
    /// Run after the first OnConnected that reaches the end, then cleared so it never runs again.
    /// </summary>
    Action m_OnceOffOnConnectCallback;

    public UnsecureTCPModule(ServerRole a_Role, byte a_ModuleID, Action<double> a_PingRecievedCallback = null, Action<ServerRole> a_DisconnectEventCallback = null, Action<ServerRole> a_ConnectedEventCallback = null, Action a_OnceOffOnConnectCallback = null) : base(a_Role, a_ModuleID, a_PingRecievedCallback,  a_DisconnectEventCallback, a_ConnectedEventCallback)
    {
        m_OnceOffOnConnectCallback = a_OnceOffOnConnectCallback;
    }

    public override void Connect(params object[] a_ConnectionInfo)
    {
        // Ignored while already connected; PingSent is cleared before the base class starts the
        // connection thread.
        if (!m_Connected)
        {
            PingSent = false;
            base.Connect(a_ConnectionInfo);
        }
    }

    /// <summary>
    /// a_ConnectionInfo[0] must be an IPv4 address string and [1] a boxed int port; anything else
    /// throws and is logged by the general catch.
    /// </summary>
    protected override void ConnectTo(params object[] a_ConnectionInfo)
    {
        try
        {
            Thread.Sleep(1);
            
            if (m_WorkSocket != null)
            {
                m_WorkSocket.SafelyClose();
            }

            // Checked after closing the old socket so a shutdown stops both a fresh connect and
            // the retry chain from OnConnected.
            if(m_ShutdownEventTriggered)
            {
                return;
            }

            m_WorkSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            // Same as the DontLinger option, which .NET refuses on Linux.
            m_WorkSocket.LingerState = new LingerOption(false, 0);

            m_AttemptingConnection = true;
            m_RemoteEndPoint = new IPEndPoint(IPAddress.Parse((string)a_ConnectionInfo[0]), (int)a_ConnectionInfo[1]);
            IAsyncResult connectionResult = m_WorkSocket.BeginConnect(m_RemoteEndPoint, OnConnected, a_ConnectionInfo);
            
            // The wait handle is signalled when the connect completes, successfully or not; a
            // false return means 10000 ms passed first.
            bool success = connectionResult.AsyncWaitHandle.WaitOne(10000, false);
            
            if (!success)
            {
                // Closing the socket completes the pending connect, and OnConnected retries from there.
                m_WorkSocket.SafelyClose();
                m_RemoteEndPoint = null;
                return;
            }
            else
            {
                if (m_WorkSocket != null && m_WorkSocket.Connected)
                {
                    m_Connected = true;
                }
                // Holds the connection thread in a loop until the socket drops or shutdown is
                // triggered; Connect aborting m_Thread also ends it.
                while (m_WorkSocket.Connected && !m_ShutdownEventTriggered)
                {
                }
            }
        }
        catch (ThreadAbortException)
        { }
        catch (Exception except)
        {
            Debug.LogError("[NETWORK]: Server failed to connect " + a_ConnectionInfo[0] + " with exception [" + except + "]");
        }
    }

    /// <summary>
    /// BeginConnect's callback, run for successful, failed and closed-socket outcomes alike.
    /// </summary>
    protected override void OnConnected(IAsyncResult a_Result)
    {
        if(m_WorkSocket == null)
        {
            return;
        }

        try
        {
            if (!m_WorkSocket.Connected)
            {
                // Unless shutting down, waits 2.5 s and calls ConnectTo again with the original
                // connection info carried in AsyncState, so retries continue on this callback's
                // thread.
                if (!m_ShutdownEventTriggered)
                {
                    m_WorkSocket.SafelyClose();
                    m_RemoteEndPoint = null;
                    Thread.Sleep(2500);
                    ConnectTo((object[])a_Result.AsyncState);
                }
                return;
            }
            
            if(m_ShutdownEventTriggered)
            {
                return;
            }

            // Completes the connect, then posts the first receive into the shared buffer to start
            // the receive loop.
            m_WorkSocket.EndConnect(a_Result);
            m_AttemptingConnection = false;
            Debug.Log("[NETWORK]: Server connected");
            m_WorkSocket.BeginReceive(m_Buffer, 0, BUFFER_SIZE, SocketFlags.None, ReceiveCallback, null);
        }
        catch (Exception except)
        {
            Debug.LogError("[NETWORK ERROR]: ConnectCallback failed with exception [" + except + "].");
        }
        // Reached only when the socket connected and no shutdown is under way.
        base.OnConnected(a_Result);

        if (m_OnceOffOnConnectCallback != null)
        {
            m_OnceOffOnConnectCallback();
            m_OnceOffOnConnectCallback = null;
        }
    }

    public override void BeginDataTransfer(byte[] a_BytesToSend)
    {
        // After shutdown nothing is sent; SendCallback finishes each send.
        if (m_ShutdownEventTriggered)
        {
            return;
        }
        m_WorkSocket.BeginSend(a_BytesToSend, 0, a_BytesToSend.Length, SocketFlags.None, SendCallback, m_WorkSocket);
    }

    /// <summary>
    /// Applies the same shutdown check and then calls BeginDataTransfer, so the send is still
    /// asynchronous.
    /// </summary>
    void ServerSendMessageSynchronous(byte[] a_BytesToSend)
    {
        if(m_ShutdownEventTriggered)
        {
            return;
        }
        BeginDataTransfer(a_BytesToSend);
    }

    private void SendCallback(IAsyncResult ar)
    {
        try
        {
            int NumOfBytesSent = m_WorkSocket.EndSend(ar);
        }
        catch (Exception e)
        {
            Debug.LogWarning("[NETWORK]: Disconnected during send. Exception [" + e + "]");

            m_Connected = false;
            CallDisconnectEvent();
        }
    }

    public override void ReceiveCallback(IAsyncResult a_Result)
    {
        try
        {
            // Late callbacks after shutdown or socket loss return without posting another receive,
            // ending the loop.
            if (m_WorkSocket == null || !m_WorkSocket.Connected || m_ShutdownEventTriggered) { return; }
            int BytesRead = m_WorkSocket.EndReceive(a_Result);
            if (BytesRead == 0)
            {
                // A read of nothing: the server closed the link.
                m_Connected = false;
                CallDisconnectEvent();
                return;
            }
            ProcessDataReceived(BytesRead);
            // The next receive is posted only after processing, so m_Buffer is not overwritten
            // while ProcessDataReceived reads it.
            m_WorkSocket.BeginReceive(m_Buffer, 0, BUFFER_SIZE, SocketFlags.None, ReceiveCallback, null);
        }
        catch (Exception e)
        {
            Debug.LogError("[NETWORK]: Disconnected during receive. Exception [" + e + "].");
            m_Connected = false;
            CallDisconnectEvent();
        }
    }

    public override void ShutdownModule()
    {
        try
        {
            // The flag is set first so CallDisconnectEvent, OnConnected's retry path and the ping
            // loop all see the shutdown; any exception during teardown is swallowed.
            m_ShutdownEventTriggered = true;
            if (m_Thread != null)
            {
                m_Thread.SafelyAbort();

            }
            if (m_WorkSocket != null)
            {
                m_AttemptingConnection = false;
                m_WorkSocket.SafelyClose();
            }

            m_WorkSocket = null;
            m_Connected = false;
        }
        catch
        {

        }
    }
}
