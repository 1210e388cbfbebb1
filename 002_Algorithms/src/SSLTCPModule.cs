/*
 * Connects to a server over TCP, wraps the socket stream in an SslStream, authenticates as a
 * client, and then runs a read loop and a queued write pump. ConnectTo reads the host name, IP,
 * port and a notification flag, then starts BeginConnect and waits up to 10 seconds for it.
 * OnConnected creates the SslStream and begins the handshake. OnAuthenticateAsClient finishes the
 * handshake, starts reading, drains messages queued in the meantime, and then runs the base
 * connected handling and a one-shot callback. Outgoing messages go through m_OutputQueue; the
 * m_Writing flag, set and cleared under the queue lock, keeps a single BeginWrite chain that
 * SendCallback continues. A zero-byte read or a read error raises the disconnect event and asks
 * NetworkInstance to reconnect, unless ShutdownModule has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class SSLTCPModule : BaseTCPModule
{
    protected  SslStream m_SSLStream;
    protected SslProtocols m_SSLProtocols = SslProtocols.Tls | SslProtocols.Ssl3;
    protected string m_RemoteHostName;
    protected TcpClient m_Client;
    /// <summary>
    /// Passed as the checkCertificateRevocation argument of BeginAuthenticateAsClient.
    /// </summary>
    protected bool m_CheckCertificateRecovaction = false;
    /// <summary>
    /// True while a write chain is active; EnqueueMessage starts Write only when it finds this
    /// false.
    /// </summary>
    protected bool m_Writing = false;

    protected Queue<byte[]> m_OutputQueue = new Queue<byte[]>();
    /// <summary>
    /// Cleared whenever OnConnected builds a new SslStream and set after EndAuthenticateAsClient
    /// succeeds. Until then, Write only clears m_Writing, so queued messages wait for
    /// OnAuthenticateAsClient to restart the pump.
    /// </summary>
    bool m_Authenticated;
    /// <summary>
    /// Taken from a_ConnectionInfo[3]; controls the NotificationWindow progress messages. A connect
    /// timeout resets it to false.
    /// </summary>
    bool m_ShowConnectionMessages = false;
    /// <summary>
    /// Invoked after the first successful authentication and then set to null, so later reconnects
    /// skip it.
    /// </summary>
    Action m_OnceOffOnConnectCallback;

    public SSLTCPModule(ServerRole a_Role, byte a_ModuleID, Action<double> a_PingRecievedCallback = null, Action<ServerRole> a_DisconnectEventCallback = null, Action<ServerRole> a_ConnectedEventCallback = null, Action a_OnceOffOnConnectCallback = null) : base(a_Role, a_ModuleID, a_PingRecievedCallback,  a_DisconnectEventCallback, a_ConnectedEventCallback)
    {
        m_OnceOffOnConnectCallback = a_OnceOffOnConnectCallback;
    }

    /// <summary>
    /// Completion of the handshake started in OnConnected. Its AsyncState is the SslStream passed
    /// there. Any exception, including a certificate rejected by CertificateValidationCallback, is
    /// only logged and leaves m_Authenticated false.
    /// </summary>
    public void OnAuthenticateAsClient(IAsyncResult a_Results)
    {
        SslStream SSLStream = null;
        try
        {
            if(m_ShowConnectionMessages)
            {
                NotificationWindow.m_Instance.SetupMessage("Connecting", "Authenticating", NotificationWindow.MessageOptions.Single_Choice, true, "Cancel", ShutdownModule, string.Empty);
            }

            if (a_Results != null) { m_SSLStream = SSLStream = a_Results.AsyncState as SslStream; }
            // Gives up if the stream is missing or the client has already been closed or replaced,
            // for example by ShutdownModule.
            if (m_SSLStream == null || m_Client == null || !m_Client.Connected) { return; }
            m_SSLStream.EndAuthenticateAsClient(a_Results);

            m_AttemptingConnection = false;
            m_Authenticated = true;

            if (m_ShowConnectionMessages)
            {
                NotificationWindow.m_Instance.SetupMessage("Connecting", "Connected", NotificationWindow.MessageOptions.No_Input);
                NotificationWindow.m_Instance.CloseWindow(true);
            }

            if (m_SSLStream.CanRead && m_SSLStream != null)
            {
                // Starts the read loop that ReceiveCallback keeps going.
                m_SSLStream.BeginRead(m_Buffer, 0, BUFFER_SIZE, ReceiveCallback, a_Results);
            }

            // Starts draining messages that were queued before authentication, unless a write
            // chain is already running.
            if (!m_Writing && SSLStream.CanWrite && m_SSLStream != null)
            {
                m_Writing = true;
                Write();
            }
            // The base connected handling runs here, not in the OnConnected override, so it
            // follows a completed TLS handshake.
            base.OnConnected(a_Results);

            if(m_OnceOffOnConnectCallback != null)
            {
                m_OnceOffOnConnectCallback();
                m_OnceOffOnConnectCallback = null;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + " " + e.StackTrace);
        }
    }
    
    /// <summary>
    /// Accepts the server certificate only when there are no policy errors. Otherwise it logs the
    /// errors, each chain status and the certificate subject and serial, and returns false, which
    /// fails the handshake.
    /// </summary>
    public bool CertificateValidationCallback(object sender_, X509Certificate a_Certificate, X509Chain a_Chain, SslPolicyErrors a_PolicyErrors)
    {
        if (a_PolicyErrors != SslPolicyErrors.None)
        {
            Debug.LogWarning("[NETWORK] Policy Errors: " + a_PolicyErrors);
            foreach (var chainStatus in a_Chain.ChainStatus)
            {
                Debug.LogWarning("[NETWORK] Chain Status: " + chainStatus.Status);
            }
            Debug.LogWarning("[NETWORK] Certificate Callback {0}" + a_Certificate.Subject + "  " + a_Certificate.GetSerialNumberString());
        }
        return a_PolicyErrors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Finishes one BeginWrite and calls Write for the next queued message. The chain ends when
    /// Write finds the queue empty and clears m_Writing.
    /// </summary>
    private void SendCallback(IAsyncResult ar)
    {
        try
        {
            if (m_SSLStream.CanWrite)
            {
                m_SSLStream.EndWrite(ar);
            }
            Write();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + " " + e.StackTrace + e.InnerException);
        }
    }

    public override void Connect(params object[] a_ConnectionInfo)
    {
        base.Connect(a_ConnectionInfo);
    }

    /// <summary>
    /// Expects a_ConnectionInfo as [0] TLS target host name string, [1] IP address string, [2] int
    /// port, [3] bool show-messages flag. A wrong type or a bad IP throws, which is caught and
    /// logged.
    /// </summary>
    protected override void ConnectTo(params object[] a_ConnectionInfo)
    {
        try
        {
            Thread.Sleep(1);
            
            m_RemoteHostName = (string)a_ConnectionInfo[0];
            m_ShowConnectionMessages = (bool)a_ConnectionInfo[3];
            if(m_ShowConnectionMessages)
            {
                Debug.LogError("Initiating");
                NotificationWindow.m_Instance.SetupMessage("Connecting", "Initiating Connection", NotificationWindow.MessageOptions.Single_Choice, true, "Cancel", ShutdownModule, string.Empty);
            }
            IPEndPoint ServerEndPoint = new IPEndPoint(IPAddress.Parse((string)a_ConnectionInfo[1]), (int)a_ConnectionInfo[2]);

            // Any earlier client is shut down and closed before it is replaced.
            if (m_Client != null)
            {
                if (m_Client.Connected) { m_Client.Client.Shutdown(SocketShutdown.Both); }
                m_Client.Close();
            }
            m_Client = new TcpClient(ServerEndPoint.AddressFamily);

            // Linger disabled with a zero timeout, so Close does not wait to flush unsent data.
            m_Client.LingerState = new LingerOption(false, 0);
            
            m_AttemptingConnection = true;
            IAsyncResult connectionResult = m_Client.BeginConnect(ServerEndPoint.Address, ServerEndPoint.Port, OnConnected, null);

            // Blocks this thread for up to 10000 ms. On a timeout without a shutdown request, the
            // client is torn down and the thread is held a further 5 seconds before returning.
            bool success = connectionResult.AsyncWaitHandle.WaitOne(10000, false);

            if (!success && !m_ShutdownEventTriggered)
            {
                m_ShowConnectionMessages = false;
                if (m_Client.Connected) { m_Client.Client.Shutdown(SocketShutdown.Both); }
                m_Client.Close();
                m_Client = null;
                m_RemoteEndPoint = null;
                Thread.Sleep(5000);
                return;
            }
        }
        catch (ThreadAbortException)
        { }
        catch (Exception e)
        {
            Debug.LogError(e + " " + e.StackTrace);
        }
    }

    /// <summary>
    /// Callback of BeginConnect. It wraps the client's network stream, leaving the inner stream
    /// open when the SslStream is disposed. It then starts the handshake against m_RemoteHostName
    /// with no client certificates. A failure clears m_RoutingServerActive and the connection
    /// flags.
    /// </summary>
    protected override void OnConnected(IAsyncResult a_Result)
    {
        if (m_Client == null) { return; }
        SslStream SSLStream = null;
        m_Authenticated = false;

        try
        {
            SSLStream = new SslStream(m_Client.GetStream(), true, CertificateValidationCallback);
            m_SSLStream = SSLStream;

            m_AttemptingConnection = false;
            
            SSLStream.BeginAuthenticateAsClient(m_RemoteHostName, null, m_SSLProtocols, m_CheckCertificateRecovaction, OnAuthenticateAsClient, SSLStream);
        }
        catch (AuthenticationException AuthEx)
        {
            try
            {
                Debug.LogError(AuthEx.Message + " " + AuthEx.StackTrace);
                NetworkManager.m_Instance.m_RoutingServerActive = false;
                m_AttemptingConnection = false;
                m_Connected = false;
            }
            catch (Exception e)
            {
                Debug.LogError("[NETWORK]X2: Inner exception trying to close client on Xbox One. Exception:\n" + e);
            }
        }
        catch (Exception e)
        {
            try
            {
                Debug.LogError(e.Message + " " + e.StackTrace);
                NetworkManager.m_Instance.m_RoutingServerActive = false;
                m_AttemptingConnection = false;
                m_Connected = false;
            }
            catch(Exception inner)
            {
                Debug.LogError("[NETWORK]X1: Inner exception trying to close client on Xbox One. Exception:\n" + inner);
            }
        }
    }

    public override void BeginDataTransfer(byte[] a_BytesToSend)
    {
        EnqueueMessage(a_BytesToSend);
    }

    /// <summary>
    /// Empty arrays are ignored. Under the lock, the message is queued. If a chain is already
    /// writing, that chain will send it later; otherwise this call claims m_Writing and starts
    /// Write outside the lock. For example, three calls made during one in-flight write just queue;
    /// SendCallback sends them in order.
    /// </summary>
    private void EnqueueMessage(byte[] a_Message)
    {
        if (a_Message.Length > 0)
        {
            lock (m_OutputQueue)
            {
                m_OutputQueue.Enqueue(a_Message);
                if (m_Writing) { return; }
                m_Writing = true;
            }
            Write();
        }
    }

    /// <summary>
    /// Sends the oldest queued message. If the stream or client is no longer writable, it puts the
    /// message back at the front and stops the chain. For example, with queue [A,B,C], A is
    /// dequeued, pending becomes [B,C], and the queue is rebuilt as [A,B,C] with m_Writing false.
    /// </summary>
    private void Write()
    {
        byte[] buffer = null;
        try
        {
            if (m_OutputQueue.Count > 0 && m_Authenticated)
            {
                lock (m_OutputQueue) { buffer = m_OutputQueue.Dequeue(); }
                if (buffer != null)
                {
                    if (m_SSLStream != null && m_SSLStream.CanWrite && m_Client.Connected)
                    {
                        m_SSLStream.BeginWrite(buffer, 0, buffer.Length, SendCallback, null);
                    }
                    else
                    {
                        lock (m_OutputQueue)
                        {
                            byte[][] pending = m_OutputQueue.ToArray();
                            m_OutputQueue.Clear();
                            m_OutputQueue.Enqueue(buffer);
                            foreach (byte[] item in pending) { m_OutputQueue.Enqueue(item); }
                            m_Writing = false;
                        }
                    }
                }
            }
            else
            {
                // Nothing to send or not yet authenticated, so the chain stops and the next
                // EnqueueMessage or authentication restarts it.
                lock (m_OutputQueue) { m_Writing = false; }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + e.StackTrace);
            if (m_OutputQueue != null) { lock (m_OutputQueue) { m_Writing = false; } }
            Write();
        }
    }

    /// <summary>
    /// Under a lock on m_SSLStream, it completes the read and hands the byte count to
    /// ProcessDataReceived, which works on m_Buffer. It then re-arms the read unless a shutdown was
    /// requested meanwhile.
    /// </summary>
    public override void ReceiveCallback(IAsyncResult a_Result)
    {
        try
        {
            lock (m_SSLStream)
            {
                if(m_ShutdownEventTriggered)
                {
                    return;
                }

                if (m_SSLStream.CanRead)
                {
                    int BytesRead = m_SSLStream.EndRead(a_Result);
                    if (BytesRead > 0)
                    {
                        ProcessDataReceived(BytesRead);
                    }
                    else
                    {
                        // A zero-byte read means the remote side closed; the throw routes it into
                        // the disconnect handling below.
                        throw new System.IO.IOException("Connection closed by remote host.");
                    }
                    if (m_ShutdownEventTriggered)
                    {
                        return;
                    }
                    m_SSLStream.BeginRead(m_Buffer, 0, BUFFER_SIZE, ReceiveCallback, a_Result);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[NETWORK]: Disconnected during receive. Exception [" + e.StackTrace + "].");
            m_Connected = false;
            m_AttemptingConnection = false;

            // After ShutdownModule, a failed read is expected, so no disconnect event or reconnect
            // is triggered.
            if(!m_ShutdownEventTriggered)
            {
                CallDisconnectEvent();
                NetworkInstance.Instance.ConnectToRoutingServer(true);
            }
        }
    }

    public override void ShutdownModule()
    {
        try
        {
            // Set first so that in-flight receive callbacks return early and do not trigger a
            // reconnect.
            m_ShutdownEventTriggered = true;
            
            if (m_Client != null)
            {
                m_Client.LingerState = new LingerOption(false, 0);
                try
                {
                    // Shutdown can throw on a socket that is not connected; the error is logged
                    // and teardown continues.
                    m_Client.Client.Shutdown(SocketShutdown.Both);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message + " " + e.StackTrace);
                }
                if (m_Client != null && m_Client.Connected) { m_Client.Close(); }
                m_Client = null;
                m_AttemptingConnection = false;
            }

            m_Connected = false;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + " " + e.StackTrace);
        }
    }
}
