/*
 * Provides the shared framing, ping and receive-parsing logic for a TCP client connection, leaving
 * socket setup, sending and receiving to subclasses through four abstract members. Outgoing text
 * goes through SendMessage, which wraps it in start/end or bit-code markers, encodes it and hands
 * the bytes to BeginDataTransfer, while raw payloads go through SendBitCodedMessage with a length
 * header. Incoming bytes land in m_Buffer, ProcessDataReceived appends them to m_DataReceivingSB,
 * and ProcessMessage moves complete messages into the NetworkManager inbound list chosen by
 * m_ServerRole, keeping any partial remainder for the next read. A thread started by the
 * constructor sends a one-character ping whenever the previous reply has arrived, timing it with a
 * static stopwatch shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

public abstract class BaseTCPModule
{
    /// <summary>
    /// Size of the receive buffer; each BeginReceive asks for up to this many bytes.
    /// </summary>
    protected const int BUFFER_SIZE = 10240000;
    /// <summary>
    /// ISO-8859-1 maps each byte 0–255 to exactly one char and back, so binary payloads survive the
    /// string round trip and a string's length equals its byte count.
    /// </summary>
    public static Encoding NETWORK_ENCODING = Encoding.GetEncoding("ISO-8859-1");
    protected Socket m_WorkSocket;
    protected byte[] m_Buffer = new byte[BUFFER_SIZE];
    /// <summary>
    /// Expected length of the bit-coded message in progress, opening marker included; zero means no
    /// such message is pending.
    /// </summary>
    protected int m_BufferCounter = 0;

    protected Thread m_Thread;
    protected Thread m_PingThread;
    StringBuilder m_PingMessageSB = new StringBuilder();
    /// <summary>
    /// Static, so all modules share this timer, m_PingTime, m_PingSent and the map byte counters.
    /// </summary>
    protected static Stopwatch m_PingTimer = new Stopwatch();

    /// <summary>
    /// Set by OnConnected and by each ping reply, and cleared once a ping goes out, so at most one
    /// ping is outstanding.
    /// </summary>
    bool m_SendPing = false;
    protected StringBuilder m_DataReceivingSB = new StringBuilder();
    protected bool m_Connected = false;
    public volatile bool m_ShutdownEventTriggered = false;
    public ServerRole m_ServerRole;

    protected IPEndPoint m_RemoteEndPoint;

    public static double m_PingTime = 0;
    protected static bool m_PingSent = false;

    public string m_ModuleID = string.Empty;

    protected event Action<double> OnPingRecievedEvent;
    protected event Action<ServerRole> OnDisconnectEvent;
    public event Action<ServerRole> OnConnectedEvent;

    public bool m_AttemptingConnection = false;

    /// <summary>
    /// Progress counters for a bit-coded transfer: total expected characters and characters
    /// buffered so far.
    /// </summary>
    protected static float m_TotalMapBytes = 0;
    protected static float m_MapBytesRecieved = 0;
    protected static bool m_MapDataRecieved = false;

    protected abstract void ConnectTo(params object[] a_ConnectionInfo);
    public abstract void ShutdownModule();
    public abstract void BeginDataTransfer(byte[] a_BytesToSend);
    public abstract void ReceiveCallback(IAsyncResult a_Result);

    /// <summary>
    /// Reports false once shutdown has begun, even if m_Connected was never cleared.
    /// </summary>
    public bool Connected { get { return m_Connected && !m_ShutdownEventTriggered; } }
    public static double PingTime { get { return m_PingTime; } }
    public IPEndPoint RemoteEndPoint { get { return m_RemoteEndPoint; } }
    public static bool PingSent { get { return m_PingSent; } set { m_PingSent = value; } }

    public BaseTCPModule(ServerRole a_Role, byte a_ModuleID, Action<double> a_PingRecievedCallback, Action<ServerRole> a_DisconnectEventCallback, Action<ServerRole> a_ConnectedEventCallback)
    {
        m_ServerRole = a_Role;
        // The ID byte is kept as a one-character string; (byte)m_ModuleID[0] turns it back into
        // the byte when messages are queued.
        m_ModuleID = (char)a_ModuleID + string.Empty;
        OnPingRecievedEvent += a_PingRecievedCallback;
        OnDisconnectEvent += a_DisconnectEventCallback;
        OnConnectedEvent += a_ConnectedEventCallback;

        // The ping loop starts at construction, before any connection, and idles until connected.
        m_PingThread = new Thread(() =>
        {
            SendPingMessage();
        });
        m_PingThread.Priority = System.Threading.ThreadPriority.AboveNormal;
        m_PingThread.Start();
    }

    /// <summary>
    /// Polls every 5 ms; after each ping it sleeps 1 s, so pings go out at most about once a second
    /// and only after the previous reply.
    /// </summary>
    public void SendPingMessage()
    {
        while (!m_ShutdownEventTriggered)
        {
            Thread.Sleep(5);
            if (m_SendPing && m_Connected)
            {
                SendSinglePing();

                Thread.Sleep(1000);
            }
        }
    }

    void SendSinglePing()
    {
        // The ping is a lone '\b' sent without framing so the receiving side sees it as the first
        // character; the stopwatch is restarted here and read by ProcessMessage when the reply
        // arrives.
        m_PingMessageSB.Length = 0;
        m_PingMessageSB.Append('\b');
        SendMessage(m_PingMessageSB, false);

        m_PingTimer.Reset();
        m_PingTimer.Start();
        m_PingSent = true;
        m_SendPing = false;
    }

    /// <summary>
    /// Same loop as SendPingMessage, driven by Unity frames and a one-second realtime wait instead
    /// of thread sleeps.
    /// </summary>
    IEnumerator SendPingMessageCoroutine()
    {
        while (!m_ShutdownEventTriggered)
        {
            yield return null;
            if (m_SendPing && m_Connected)
            {
                SendSinglePing();

                yield return new WaitForSecondsRealtime(1);
            }
        }
    }

    /// <summary>
    /// Edits the caller's StringBuilder in place by adding markers. Bit-coding takes precedence
    /// over a_Encase, nothing is sent when not Connected, and any exception marks the module
    /// disconnected and raises the disconnect event.
    /// </summary>
    public void SendMessage(StringBuilder a_Data, bool a_Encase = true, bool a_BitCoded = false)
    {
        if (Connected)
        {
            try
            {
                if (a_BitCoded)
                {
                    a_Data.Insert(0, NetworkCodes.BIT_CODE_SIGNAL.m_Opening);
                    a_Data.Append(NetworkCodes.BIT_CODE_SIGNAL.m_Closing);
                }
                else if (a_Encase)
                {
                    a_Data = a_Data.Replace('”', '\u0014');
                    a_Data.Insert(0, NetworkCodes.START_OF_MESSAGE);
                    a_Data.Append(NetworkCodes.END_OF_MESSAGE);
                }

                byte[] byteData = NETWORK_ENCODING.GetBytes(a_Data.ToString());
                BeginDataTransfer(byteData);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[NETWORK ERROR]: Server unavailable. Exception [" + e + "].");
                m_Connected = false;
                CallDisconnectEvent();
            }
        }
    }

    protected void ProcessDataReceived(int a_BytesRead)
    {
        // Pending text accumulates across reads; ProcessMessage removes what it consumes through
        // its ref parameter and the leftover replaces the builder contents.
        m_DataReceivingSB.Append(NETWORK_ENCODING.GetString(m_Buffer, 0, a_BytesRead));

        string ProcessedData = m_DataReceivingSB.ToString();
        ProcessMessage(ref ProcessedData);
        
        m_DataReceivingSB.Length = 0;
        m_DataReceivingSB.Append(ProcessedData);
    }

    public void ProcessMessage(ref string a_Message)
    {
        char pingChar = '\b';
        // A leading '\b' is a ping reply: its round-trip time is recorded, it is stripped, and the
        // next ping is allowed.
        if (a_Message.Length > 0 && a_Message[0] == pingChar)
        {
            m_PingTime = m_PingTimer.Elapsed.TotalMilliseconds;
            m_PingSent = false;
            a_Message = a_Message.Substring(1);
            m_SendPing = true;
        }

        if (a_Message.StartsWith(NetworkCodes.BIT_CODE_SIGNAL.m_Opening))
        {
            // Parses the header only when no bit-coded message is pending and the delimiter has
            // arrived. With opening marker O of length k and text O + "12" + delimiter + payload,
            // the digits between O and the delimiter give 12, the counter becomes 12 + k, and the
            // text is rewritten to O + payload.
            if (m_BufferCounter == 0 && a_Message.Contains(NetworkCodes.MESSAGE_DELIMITER))
            {
                m_BufferCounter = int.Parse(a_Message.Substring(a_Message.IndexOf(NetworkCodes.BIT_CODE_SIGNAL.m_Opening) + NetworkCodes.BIT_CODE_SIGNAL.m_Opening.Length, a_Message.IndexOf(NetworkCodes.MESSAGE_DELIMITER) - NetworkCodes.BIT_CODE_SIGNAL.m_Opening.Length));
                m_BufferCounter += NetworkCodes.BIT_CODE_SIGNAL.m_Opening.Length;
                // The opening marker is kept so the StartsWith test still matches on later reads
                // and the counter lines up with the text length.
                a_Message = NetworkCodes.BIT_CODE_SIGNAL.m_Opening + a_Message.Substring(a_Message.IndexOf(NetworkCodes.MESSAGE_DELIMITER) + 1);
                m_TotalMapBytes = m_BufferCounter;
            }

            m_MapBytesRecieved = a_Message.Length;
            m_MapDataRecieved = true;
            
            // Once at least m_BufferCounter characters are buffered, the first m_BufferCounter of
            // them (marker plus payload) form the message and the counter resets.
            if (m_BufferCounter > 0 && a_Message.Length >= m_BufferCounter)
            {
                string Message = a_Message.Substring(0, m_BufferCounter);
                a_Message = a_Message.Replace(Message, (string.Empty));
                m_BufferCounter = 0;

                // The role picks the inbound queue; a role outside these three cases drops the
                // message.
                switch (m_ServerRole)
                {
                    case ServerRole.Routing_Server: NetworkManager.InboundRoutingMessages.Add(new NetworkMessage(Message, (byte)m_ModuleID[0])); break;
                    case ServerRole.Game_Server: NetworkManager.InboundGameMessages.Add(new NetworkMessage(Message, (byte)m_ModuleID[0])); break;
                    case ServerRole.AccountServer: NetworkManager.InboundAccountMessages.Add(new NetworkMessage(Message, (byte)m_ModuleID[0])); break;
                }
            }
        }
        else if (a_Message.Contains(NetworkCodes.START_OF_MESSAGE.ToString()) && a_Message.Contains(NetworkCodes.END_OF_MESSAGE.ToString()))
        {
            string Message = string.Empty;
            // extractMsg receives a_Message by ref, and the loop continues until it returns an
            // empty string.
            while ((Message = NetworkManager.extractMsg(ref a_Message, NetworkCodes.START_OF_MESSAGE.ToString(), NetworkCodes.END_OF_MESSAGE.ToString())).Length > 0)
            {
                Debug.LogWarning("[NETWORK MESSAGE]: " + Message);
                Message = Message.Replace('\u0014', '”');

                switch (m_ServerRole)
                {
                    case ServerRole.Routing_Server: NetworkManager.InboundRoutingMessages.Add(new NetworkMessage(Message, (byte)m_ModuleID[0])); break;
                    case ServerRole.Game_Server: NetworkManager.InboundGameMessages.Add(new NetworkMessage(Message, (byte)m_ModuleID[0])); break;
                    case ServerRole.AccountServer: NetworkManager.InboundAccountMessages.Add(new NetworkMessage(Message, (byte)m_ModuleID[0])); break;
                }
                // Remaining text that opens a bit-coded block is left for the next ProcessMessage
                // call, because the bit-code branch is tested only on entry.
                if (a_Message.StartsWith(NetworkCodes.BIT_CODE_SIGNAL.m_Opening))
                {
                    break;
                }
            }

            // A ping reply can follow framed messages in the same read, so it is checked again
            // here.
            if (a_Message.Length > 0 && a_Message[0] == pingChar)
            {
                m_PingTime = m_PingTimer.Elapsed.TotalMilliseconds;
                m_PingSent = false;
                a_Message = a_Message.Substring(1);
                m_SendPing = true;
            }
        }
    }

    /// <summary>
    /// Frames raw bytes as opening marker + decimal length + delimiter + payload, the header
    /// ProcessMessage parses; a 3-byte payload gives O + "3" + delimiter + 3 chars. There is no
    /// Connected check, errors are only logged, and the caller is blocked 250 ms after every send.
    /// </summary>
    public void SendBitCodedMessage(byte[] a_BitCode)
    {
        string sendableBitCode = NETWORK_ENCODING.GetString(a_BitCode, 0, a_BitCode.Length);

        string byteContentLength = (sendableBitCode.Length).ToString();
        string message = NetworkCodes.BIT_CODE_SIGNAL.m_Opening + byteContentLength + NetworkCodes.MESSAGE_DELIMITER + sendableBitCode;

        Debug.Log(byteContentLength + " BITCODE");
        byte[] byteData = NETWORK_ENCODING.GetBytes(message);
        try
        {
            BeginDataTransfer(byteData);
        }
        catch(Exception e)
        {
            Debug.LogError("[NETWORK ERROR]: Exception sending bit-coded message! Exception [" + e + "].");
        }
        Thread.Sleep(250);
    }

    /// <summary>
    /// Resets the static state, aborts any earlier connection thread, runs ConnectTo on a new
    /// highest-priority thread, then clears the shutdown flag.
    /// </summary>
    public virtual void Connect(params object[] a_ConnectionInfo)
    {
        ReinitialiseBaseState();
        if(m_Thread != null)
        {
            m_Thread.SafelyAbort();
        }
        
        m_Thread = new Thread(() =>
        {
            ConnectTo(a_ConnectionInfo);
        });
        m_Thread.Priority = System.Threading.ThreadPriority.Highest;
        m_Thread.Start();

        m_ShutdownEventTriggered = false;
    }

    protected void ReinitialiseBaseState()
    {
        m_PingSent = false;
        m_PingTime = 0;
        m_TotalMapBytes = 0;
        m_MapBytesRecieved = 0;
        m_MapDataRecieved = false;
    }

    /// <summary>
    /// Marks the module connected, raises the connected event and lets the ping loop send its first
    /// ping.
    /// </summary>
    protected virtual void OnConnected(IAsyncResult a_Result)
    {
        m_Connected = true;
        CallConnectedEvent();
        m_SendPing = true;
    }

    /// <summary>
    /// Disconnects are not reported after shutdown, so closing the socket in ShutdownModule raises
    /// no event.
    /// </summary>
    protected void CallDisconnectEvent()
    {
        if (!m_ShutdownEventTriggered && OnDisconnectEvent != null)
        {
            OnDisconnectEvent(m_ServerRole);
        }
    }

    protected void CallConnectedEvent()
    {
        if (OnConnectedEvent != null)
        {
            OnConnectedEvent(m_ServerRole);
        }
    }
}
