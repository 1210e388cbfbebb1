/*
 * Maintains one TLS-secured WebSocket client connection built on BaseTCPModule. ConnectTo opens a
 * TcpClient and waits up to 10 seconds; OnConnected wraps its stream in an SslStream and starts
 * client authentication; OnAuthenticateAsClient finishes it and calls PerformHandshake, which
 * sends the HTTP upgrade request, checks the Sec-WebSocket-Accept reply, and then starts the read
 * loop and the write pump. Outgoing byte arrays go through m_OutputQueue, and m_Writing records
 * that a Write/SendCallback chain is running, so EnqueueMessage starts a new chain only when none
 * is active. ReceiveCallback re-arms reads until the stream ends or fails, then raises the
 * disconnect event and asks for a reconnect unless ShutdownModule has set
 * m_ShutdownEventTriggered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using UnityEngine;
using WebSockets.Server.Http;

public class WebsocketModule : BaseTCPModule
{
    /// <summary>
    /// The secure stream that carries the handshake and all reads and writes; it is replaced on
    /// each OnConnected.
    /// </summary>
    protected SslStream m_SSLStream;
    /// <summary>
    /// Passed as the target host to BeginAuthenticateAsClient, so the server certificate is checked
    /// against this name.
    /// </summary>
    protected string m_RemoteHostName;
    protected System.Net.Sockets.TcpClient m_Client;
    protected SslProtocols m_SSLProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12;
    /// <summary>
    /// Passed as the checkCertificateRevocation argument, so revocation is not checked during
    /// authentication while this is false.
    /// </summary>
    protected bool m_CheckCertificateRecovaction = false;
    /// <summary>
    /// Messages waiting to be sent, in FIFO order; every change to it is made under a lock on the
    /// queue itself.
    /// </summary>
    protected Queue<byte[]> m_OutputQueue = new Queue<byte[]>();
    /// <summary>
    /// True while a write chain is active. EnqueueMessage or PerformHandshake sets it, and Write
    /// clears it when the queue is empty, the module is unauthenticated, the stream is unwritable,
    /// or an error occurs.
    /// </summary>
    protected bool m_Writing;
    /// <summary>
    /// Set only after EndAuthenticateAsClient succeeds and reset on each OnConnected; until it is
    /// set, Write sends nothing and queued messages wait.
    /// </summary>
    private bool m_Authenticated;
    /// <summary>
    /// Taken from connection info element 3; it decides whether NotificationWindow progress
    /// messages are shown, and a connect timeout turns it off.
    /// </summary>
    private bool m_ShowConnectionMessages;
    /// <summary>
    /// Invoked after the first successful handshake and then cleared, so later reconnects do not
    /// call it again.
    /// </summary>
    private Action m_OnceOffOnConnectCallback;

    bool m_PendingCompletion = true;

    public WebsocketModule(ServerRole a_Role, byte a_ModuleID, Action<double> a_PingRecievedCallback = null, Action<ServerRole> a_DisconnectEventCallback = null, Action<ServerRole> a_ConnectedEventCallback = null, Action a_OnceOffOnConnectCallback = null)
        : base(a_Role, a_ModuleID, a_PingRecievedCallback, a_DisconnectEventCallback, a_ConnectedEventCallback)
    {
        this.m_OnceOffOnConnectCallback = a_OnceOffOnConnectCallback;
    }

    /// <summary>
    /// Completes the TLS handshake started in OnConnected; AsyncState carries the SslStream that
    /// was passed as state there. The method returns quietly if the stream is missing or the client
    /// is gone or disconnected, for example after a timeout or ShutdownModule has nulled m_Client.
    /// Exceptions, including a failed handshake thrown by PerformHandshake, are only logged, and no
    /// disconnect event is raised from here.
    /// </summary>
    public void OnAuthenticateAsClient(IAsyncResult a_Results)
    {
        SslStream l_SecureStream = null;
        try
        {
            if (m_ShowConnectionMessages)
            {
                // The Cancel button is wired to ShutdownModule, so the user can abort while
                // authentication runs.
                NotificationWindow.m_Instance.SetupMessage("Connecting", "Authenticating", NotificationWindow.MessageOptions.Single_Choice, true, "Cancel", ShutdownModule);
            }

            if (a_Results != null)
            {
                m_SSLStream = l_SecureStream = a_Results.AsyncState as SslStream;
            }

            if (m_SSLStream == null || m_Client == null || !m_Client.Connected)
                return;

            // Rethrows any TLS failure; in that case m_Authenticated stays false.
            m_SSLStream.EndAuthenticateAsClient(a_Results);

            m_AttemptingConnection = false;

            m_Authenticated = true;
            if (m_ShowConnectionMessages)
            {
                NotificationWindow.m_Instance.SetupMessage("Connecting", "Connected", NotificationWindow.MessageOptions.No_Input);
                NotificationWindow.m_Instance.CloseWindow();
            }
            // The WebSocket upgrade runs synchronously on this callback's thread.
            PerformHandshake();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + " " + e.StackTrace);
        }
    }

    //check that any certificates we are receiving are valid
    public bool CertificateValidationCallback(object sender_,
      X509Certificate a_Certificate,
      X509Chain a_Chain,
      SslPolicyErrors a_PolicyErrors)
    {
        // Accepts the server certificate only when there are no policy errors; otherwise it logs
        // the policy flags and each chain status, and returning false makes authentication fail.
        if (a_PolicyErrors != SslPolicyErrors.None)
        {
            Debug.LogError("[NETWORK] Policy Errors: " + a_PolicyErrors);
            foreach (var l_Status in a_Chain.ChainStatus)
            {
                Debug.LogError("[NETWORK] Chain Status: " + l_Status.Status);
            }

            Debug.LogError("[NETWORK] Certificate Callback {0}" + a_Certificate.Subject + "  " + a_Certificate.GetSerialNumberString());
        }
        return a_PolicyErrors == SslPolicyErrors.None;
    }

    //callback for async sending allows usto continue sending any entries still in the queue
    void SendCallback(IAsyncResult ar)
    {
        try
        {
            // Finishes the BeginWrite started in Write and then calls Write again for the next
            // queued message; the chain continues until Write clears m_Writing.
            if (m_SSLStream.CanWrite)
                m_SSLStream.EndWrite(ar);

            Write();
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message + " " + e.StackTrace + e.InnerException);
        }
    }


    public override void Connect(params object[] a_ConnectionInfo)
    {
        base.Connect(a_ConnectionInfo);
    }

    /// <summary>
    /// Expects connection info as [0] host name for TLS, [1] IP address string, [2] port as int,
    /// [3] show-messages bool; a wrong type or a short array throws and is logged below.
    /// </summary>
    protected override void ConnectTo(params object[] a_ConnectionInfo)
    {
        try
        {
            Thread.Sleep(1);
            m_RemoteHostName = (string)a_ConnectionInfo[0];
            m_ShowConnectionMessages = (bool)a_ConnectionInfo[3];

            if (m_ShowConnectionMessages)
            {
                Debug.LogError("Initiating");
                NotificationWindow.m_Instance.SetupMessage("Connecting", "Initiating Connection", NotificationWindow.MessageOptions.Single_Choice, true, "Cancel", ShutdownModule);
            }

            // IPAddress.Parse needs a literal address, so a host name in element 1 throws
            // FormatException, which the general catch logs.
            IPEndPoint l_EndPoint = new IPEndPoint(IPAddress.Parse((string)a_ConnectionInfo[1]), (int)a_ConnectionInfo[2]);
            // Any previous client is shut down and closed before a new one replaces it.
            if (m_Client != null && m_Client.Connected)
            {
                m_Client.Client.Shutdown(SocketShutdown.Both);
            }
            if (m_Client != null)
            {
                m_Client.Close();
            }

            m_Client = new TcpClient(l_EndPoint.AddressFamily);
            // Disabling linger makes Close return at once and drop unsent data.
            m_Client.LingerState = new LingerOption(false, 0);
            m_AttemptingConnection = true;
            //attempting to connect and if unable to timeout and retry
            IAsyncResult l_Result = m_Client.BeginConnect(l_EndPoint.Address, l_EndPoint.Port, OnConnected, null);
            // Blocks this thread for up to 10000 ms; OnConnected is the BeginConnect callback and
            // runs whenever the attempt completes.
            bool l_Success = l_Result.AsyncWaitHandle.WaitOne(10000, false);

            // On a timeout that is not caused by a local shutdown, the client and endpoint are
            // dropped, so a late OnConnected sees a null m_Client and returns, and the 5000 ms
            // sleep delays this method's return.
            if (!l_Success && !m_ShutdownEventTriggered)
            {
                m_ShowConnectionMessages = false;
                if (m_Client.Connected)
                {
                    m_Client.Client.Shutdown(SocketShutdown.Both);
                }
                if (m_Client != null)
                {
                    m_Client.Close();
                }
                m_Client = null;
                m_RemoteEndPoint = null;
                Thread.Sleep(5000);
            }
        }
        catch (ThreadAbortException)
        {
        }
        catch (Exception e)
        {
            Debug.LogError(e + " " + e.StackTrace);
        }
    }

    /// <summary>
    /// Installed on ServicePointManager in OnConnected. It returns true only when sslPolicyErrors
    /// is None. For each chain status other than RevocationStatusUnknown, it rebuilds the chain
    /// with online whole-chain revocation checks, a one-minute URL timeout and all verification
    /// flags.
    /// </summary>
    public bool MyRemoteCertificateValidationCallback(System.Object sender,
    X509Certificate certificate,
    X509Chain chain,
    SslPolicyErrors sslPolicyErrors)
    {
        bool l_IsOkay = sslPolicyErrors == SslPolicyErrors.None;
        // If there are errors in the certificate chain,
        // look at each error to determine the cause.
        if (sslPolicyErrors != SslPolicyErrors.None)
        {
            for (int i = 0; i < chain.ChainStatus.Length; i++)
            {
                if (chain.ChainStatus[i].Status == X509ChainStatusFlags.RevocationStatusUnknown)
                {
                    continue;
                }
                chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;
                bool chainIsValid = chain.Build((X509Certificate2)certificate);
                if (!chainIsValid)
                {
                    l_IsOkay = false;
                }
            }
        }
        return l_IsOkay;
    }

    /// <summary>
    /// Returns early when ConnectTo has already timed out and nulled m_Client. If the connect
    /// failed, GetStream throws and the general catch below handles it.
    /// </summary>
    protected override void OnConnected(IAsyncResult a_Result)
    {
        if (m_Client == null)
            return;

        SslStream l_SecureStream = null;
        // Reset so that Write holds queued messages until the new TLS session is authenticated.
        m_Authenticated = false;

        try
        {
            ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
            m_SSLStream = l_SecureStream = new SslStream(m_Client.GetStream(), true, CertificateValidationCallback);

            m_AttemptingConnection = false;
            // The SslStream is passed as state so that OnAuthenticateAsClient can retrieve it from
            // AsyncState.
            l_SecureStream.BeginAuthenticateAsClient(m_RemoteHostName, null, m_SSLProtocols, m_CheckCertificateRecovaction, OnAuthenticateAsClient, l_SecureStream);
        }
        catch (AuthenticationException e)
        {
            // A failure here marks the routing server inactive and the module as not connected; no
            // retry is started from this method.
            try
            {
                Debug.LogError(e.Message + " " + e.StackTrace);

                NetworkManager.m_Instance.m_RoutingServerActive = false;
                m_AttemptingConnection = false;
                m_Connected = false;
            }
            catch (Exception f)
            {
                Debug.LogError("[NETWORK]X2: Inner exception trying to close client on Xbox One. Exception:\n" + f);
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
            catch (Exception f)
            {
                Debug.LogError("[NETWORK]X1: Inner exception trying to close client on Xbox One. Exception:\n" + f);
            }
        }
    }

    /// <summary>
    /// Builds the version-13 upgrade request: 16 random bytes encode to a 24-character base64 key,
    /// and the final {4} adds the blank line that ends the header block. The request is written
    /// synchronously and the response header is then read from the same stream.
    /// </summary>
    private void PerformHandshake()
    {
        // prepare the upgrade request
        Uri l_Uri = new Uri("http://127.0.0.1:11096");
        System.Random l_Rand = new System.Random();
        byte[] l_Key = new byte[16];
        l_Rand.NextBytes(l_Key);
        string l_EncodedKey = Convert.ToBase64String(l_Key);
        string l_HttpRequest =
            "GET {0} HTTP/1.1{4}" +
            "Host: {1}:{2}{4}" +
            "Upgrade: websocket{4}" +
            "Connection: Upgrade{4}" +
            "Sec-WebSocket-Key: {3}{4}" +
            "Sec-WebSocket-Version: 13{4}" +
            "{4}";
        string l_Request = string.Format(l_HttpRequest, l_Uri.PathAndQuery, l_Uri.Host, l_Uri.Port, l_EncodedKey, HttpHelper.NewLine);
        byte[] l_RequestBytes = System.Text.Encoding.UTF8.GetBytes(l_Request);
        m_SSLStream.Write(l_RequestBytes, 0, l_RequestBytes.Length);

        // read the response
        string l_AcceptPattern = "Sec-WebSocket-Accept: (.*)";
        System.Text.RegularExpressions.Regex l_Regex = new System.Text.RegularExpressions.Regex(l_AcceptPattern);
        string l_Response = string.Empty;
        try
        {
            l_Response = HttpHelper.ReadHttpHeader(m_SSLStream);
        }
        catch (Exception l_Exception)
        {
            // The wrapped exception propagates to OnAuthenticateAsClient, which only logs it.
            throw new Exception("Handshake unexpected failure", l_Exception);
        }

        // ensure the response from the server contains the expected Sec-WebSocket-Accept string
        string l_AcceptString = ComputeSocketAcceptString(l_EncodedKey);
        // Group 1 captures the rest of the header line, and Trim removes the trailing CR. If the
        // header is absent, Value is empty and the comparison fails.
        string l_ReceivedString = l_Regex.Match(l_Response).Groups[1].Value.Trim();
        if (l_AcceptString != l_ReceivedString)
        {
            Debug.LogError("Not Good");
            throw new Exception(string.Format("Handshake failed because the accept string from the server '{0}' was not the expected string '{1}'", l_AcceptString, l_ReceivedString));
        }

        Debug.LogError("Handshake response received. Connection upgraded to WebSocket protocol.");

        // Starts the receive loop into m_Buffer; each ReceiveCallback issues the next BeginRead.
        if (m_SSLStream.CanRead && m_SSLStream != null)
        {
            m_SSLStream.BeginRead(m_Buffer, 0, BUFFER_SIZE, ReceiveCallback, m_SSLStream);
        }
        // Starts the pump for any messages queued before the handshake finished.
        if (!m_Writing && m_SSLStream.CanWrite && m_SSLStream != null)
        {
            m_Writing = true;
            Write();
        }
        // The base class is notified only after reading and writing have been started.
        base.OnConnected(null);

        if (m_OnceOffOnConnectCallback != null)
        {
            m_OnceOffOnConnectCallback();
            m_OnceOffOnConnectCallback = null;
        }
    }

    protected string ComputeSocketAcceptString(string secWebSocketKey)
    {
        // "The value of this header field is constructed by concatenating /key/, defined above in step 4
        // in Section 4.2.2, with the string "258EAFA5-E914-47DA-95CA-C5AB0DC85B11", taking the SHA-1 hash of
        // this concatenated value to obtain a 20-byte value and base64-encoding"
        // http://en.wikipedia.org/wiki/WebSocket#Protocol_handshake

        string first = secWebSocketKey + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        var utfBytes = System.Text.Encoding.UTF8.GetBytes(first);
        var hashBytes = System.Security.Cryptography.SHA1.Create().ComputeHash(utfBytes);
        string second = Convert.ToBase64String(hashBytes);
        return second;

    }

    /// <summary>
    /// Sending is always queued; the bytes go out later on the write chain.
    /// </summary>
    public override void BeginDataTransfer(byte[] a_BytesToSend)
    {
        EnqueueMessage(a_BytesToSend);
    }

    private void EnqueueMessage(byte[] a_Message)
    {
        // Empty arrays are dropped without being queued.
        if (a_Message.Length > 0)
        {
            // Enqueueing and checking m_Writing under one lock means only one caller starts the
            // pump; other callers just add to the queue.
            lock (m_OutputQueue)
            {
                m_OutputQueue.Enqueue(a_Message);
                if (m_Writing)
                {
                    return;
                }
                else
                {
                    m_Writing = true;
                }
            }
            Write();
        }
    }

    /// <summary>
    /// Takes one message and begins an asynchronous write, whose SendCallback calls Write again. If
    /// the stream or client cannot write, the message goes back to the front and the pump stops
    /// until the next EnqueueMessage.
    /// </summary>
    void Write()
    {
        byte[] message = null;
        try
        {
            if (m_OutputQueue.Count > 0 && m_Authenticated)
            {
                lock (m_OutputQueue)
                {
                    message = m_OutputQueue.Dequeue();
                }
                if (message != null)
                {
                    if (m_SSLStream != null && m_SSLStream.CanWrite && m_Client.Connected)
                    {
                        m_SSLStream.BeginWrite(message, 0, message.Length, SendCallback, null);
                    }
                    else
                    {
                        lock (m_OutputQueue)
                        {
                            // Queue has no push-front, so the remainder is copied out, the taken
                            // message is enqueued first, and the rest follow: taking A from
                            // [A,B,C] and failing gives back [A,B,C].
                            byte[][] l_Pending = m_OutputQueue.ToArray();
                            m_OutputQueue.Clear();
                            m_OutputQueue.Enqueue(message);
                            foreach (byte[] l_Item in l_Pending)
                            {
                                m_OutputQueue.Enqueue(l_Item);
                            }
                            m_Writing = false;
                        }
                    }
                }
            }
            else
            {
                lock (m_OutputQueue)
                {
                    m_Writing = false;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message + e.StackTrace);
            if (m_OutputQueue != null)
            {
                lock (m_OutputQueue)
                {
                    m_Writing = false;
                }
            }

            // After an error, m_Writing is cleared and Write is retried on the remaining queue.
            Write();
        }
    }
    /// <summary>
    /// Ends the pending read, hands the byte count to ProcessDataReceived, and re-arms the read. A
    /// zero count means the remote side closed, and it is turned into an exception so that the same
    /// disconnect path handles it.
    /// </summary>
    public override void ReceiveCallback(IAsyncResult a_Result)
    {
        try
        {
            lock (m_SSLStream)
            {
                if (m_ShutdownEventTriggered)
                {
                    return;
                }
                if (m_SSLStream.CanRead)
                {
                    int l_Count = m_SSLStream.EndRead(a_Result);
                    if (l_Count > 0)
                    {
                        ProcessDataReceived(l_Count);
                    }
                    else
                    {
                        throw new System.IO.EndOfStreamException("Connection closed by remote host.");
                    }

                    if (m_ShutdownEventTriggered)//theoretically, this should have been handled in the ProcessData, but the NGUI is NOT threadsafe
                        return;

                    // The state argument is not read by this callback.
                    m_SSLStream.BeginRead(m_Buffer, 0, BUFFER_SIZE, ReceiveCallback, a_Result);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("[NETWORK]: Disconnected during receive. Exception [" + e + "].");
            m_Connected = false;
            m_AttemptingConnection = false;
            // Only a disconnect that was not requested locally raises the disconnect event and
            // asks NetworkInstance to reconnect to the routing server.
            if (!m_ShutdownEventTriggered)
            {
                CallDisconnectEvent();
                MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.ConnectToRoutingServer(true);
            }
        }
    }

    public override void ShutdownModule()
    {
        try
        {
            // Set first so that in-flight callbacks such as ReceiveCallback and the ConnectTo
            // timeout see it and skip reconnecting.
            m_ShutdownEventTriggered = true;
            if (m_Client != null)
            {
                m_Client.LingerState = new LingerOption(false, 0);
                try
                {
                    // Shutdown can throw, for example when the socket never connected; the error
                    // is logged and closing continues.
                    m_Client.Client.Shutdown(SocketShutdown.Both);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message + " " + e.StackTrace);
                }
                if (m_Client != null && m_Client.Connected)
                {
                    m_Client.Close();
                }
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
