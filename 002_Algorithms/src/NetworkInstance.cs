/*
 * Keeps the client's connections to three server roles (routing, account and game), each held as a
 * BaseTCPModule and reached through role-keyed status, lookup, send and close methods. Awake
 * builds the routing and account modules with the fixed IDs 254 and 255, hooks the internet gained
 * and lost events, and resolves DOMAIN_NAME to an IPv4 address that later connect calls use. When
 * the internet returns, the address is resolved again and the routing connection is retried. When
 * it is lost, NetworkManager is told that both routing and game links dropped. Game modules are
 * created per connection with IDs from a counter cycling through 0–253, and OnDestroy shuts down
 * each of the three modules.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public class NetworkInstance : MonoBehaviourSingletonPersistent<NetworkInstance>
{
    
	//Ports
	private const int LIVE_SERVER_PORT = 11101; 
	private const int TEST_SERVER_PORT = 11001;
    // Host of the game's servers (also the version file and asset bundles): the GAME_SERVER_HOST setting, else this machine.
    private static readonly string DOMAIN_NAME = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "127.0.0.1";
	/// <summary>
	/// Same value as DOMAIN_NAME; used as the fallback address whenever the DNS lookup throws.
	/// </summary>
	public static readonly string IP_ADDRESS = DOMAIN_NAME;
	
	//Client Details
	private static readonly bool USE_LIVE_SERVER = true;
	private static bool m_SkipDNSInEditor = false;
	/// <summary>
	/// Address handed to the routing and account connections, and to the game connection by
	/// default; it starts as IP_ADDRESS and is overwritten by the resolved IPv4 address in Awake
	/// and InternetReturnedEvent.
	/// </summary>
	private static string m_IPAddressToUse = null;
    /// <summary>
    /// Set true when ConnectToOnlineServer begins and cleared when the internet returns; this is
    /// separate from each module's own m_AttemptingConnection, which the connect methods check.
    /// </summary>
    public static bool m_AttemptingConnection = false;

    private const bool USE_SSL_FOR_ONLINE = false;

    // Thread signal.
    private static ManualResetEvent connectDone = new ManualResetEvent(false);
    private static ManualResetEvent sendDone = new ManualResetEvent(false);
    private static ManualResetEvent receiveDone = new ManualResetEvent(false);
    /// <summary>
    /// Set true in OnDestroy before any module is shut down.
    /// </summary>
    public static bool m_ClientShuttingDown = false;

    public static event Action<double> OnPingReceived;

    public static readonly bool USE_NUMERIC_ENCODING = true;

    public BaseTCPModule                        m_RoutingServer; 
    public BaseTCPModule                        m_GameServer;
    public BaseTCPModule                        m_AccountServer;
    /// <summary>
    /// Maps module ID to module; Awake adds only the routing module, under 254, and
    /// ConnectToOnlineServer removes a replaced game module by its ID.
    /// </summary>
    public Dictionary<byte, BaseTCPModule>      m_ModuleRefList = new Dictionary<byte, BaseTCPModule>();

    // Offline Ping
    private Action<string> OfflineSendCallback;

    /// <summary>
    /// USE_LIVE_SERVER is a readonly true, so this yields LIVE_SERVER_PORT (11101);
    /// TEST_SERVER_PORT is returned only if that flag is false.
    /// </summary>
    public static int SERVER_PORT_TO_USE
    {
        get
        {
            if (USE_LIVE_SERVER == true)
            {
                return LIVE_SERVER_PORT;
            }
            else
            {
                return TEST_SERVER_PORT;
            }
        }
    }

	public UILabel              m_ConnectivityIssueLabel;

    #region Module ID

    /// <summary>
    /// Next ID to hand to a game module.
    /// </summary>
    private byte m_CurrentModuleID = 0;

    /// <summary>
    /// Returns the current value, then advances it, wrapping from 253 back to 0, so IDs stay in
    /// 0–253 and never clash with the fixed 254 (routing) and 255 (account). For example, at 252 it
    /// returns 252 and moves to 253, and at 253 it returns 253 and resets to 0.
    /// </summary>
    private byte GetNextModuleID()
    {
        byte NewID = m_CurrentModuleID;
        if ( m_CurrentModuleID == 253)
        {
            m_CurrentModuleID = 0;
        }
        else
        {
            m_CurrentModuleID += 1;
        }

        return NewID;
    }

    #endregion

    #region Initialise
    /// <summary>
    /// Order matters here: the singleton base runs first, and the address defaults to IP_ADDRESS
    /// before the lookup, so a lookup that finds nothing usable still leaves a value to connect to.
    /// </summary>
    protected override void               Awake()
    {
        // Set up the static instance
        base.Awake();
        
        // Default to string address.
        m_IPAddressToUse = IP_ADDRESS;

        // Initialise modules.
        byte RoutingModuleID = (byte)254;
        // The routing module gets no once-off connect callback; its connect and disconnect events
        // go to NetworkManager.
        m_RoutingServer = new UnsecureTCPModule( ServerRole.Routing_Server, RoutingModuleID, 
                                                null, 
                                                NetworkManager.OnDisconnect, 
                                                NetworkManager.OnConnected, 
                                                null);
        // The account module is kept only in m_AccountServer and is not added to m_ModuleRefList.
        byte AccountModuleID = (byte)255;
        m_AccountServer = new UnsecureTCPModule(ServerRole.AccountServer, AccountModuleID, 
                                                null,
                                                NetworkManager.OnDisconnect, 
                                                NetworkManager.OnConnected, 
                                                null);

        // Add to list.
        m_ModuleRefList.Add(RoutingModuleID, m_RoutingServer);

        // Add Event Handlers.
        InternetConnection.InternetGainedDelegate += InternetReturnedEvent;
        InternetConnection.InternetLostDelegate   += HandleLossOfInternet;

        // Look up Online IP Address.
        bool UseOnlineServers = true;
        // UseOnlineServers is a local set to true, so the lookup always runs.
        if (UseOnlineServers == true)
        {
            try
            {
                // Find the routing IP address.
                IPAddress[] IPAddresses = Dns.GetHostAddresses(DOMAIN_NAME);
                // Takes the first InterNetwork (IPv4) address and stops; IPv6 results are skipped,
                // and if no address is IPv4, m_IPAddressToUse keeps its earlier value.
                for (int i = 0; i < IPAddresses.Length; ++i)
                {
                    if (IPAddresses[i] != null && IPAddresses[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        m_IPAddressToUse = IPAddresses[i].ToString();
                        Debug.Log("Using IP Address [" + m_IPAddressToUse + "] for Routing / Account Server.");
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Caught exception looking up Rouing / Account server DNS - " + e);
                // A failed lookup falls back to the unresolved DOMAIN_NAME string, which the
                // modules then receive as the address.
                m_IPAddressToUse = IP_ADDRESS;
            }       
        }
    }

    private void Start()
    {
    }
    #endregion
    
    #region Status
    /// <summary>
    /// True only when the module for the requested role exists and reports Connected; any role
    /// other than these three gives false.
    /// </summary>
    public bool ServerConnected( ServerRole a_Role )
    {
        if (a_Role == ServerRole.Game_Server && m_GameServer != null && m_GameServer.Connected == true)
        {
            return true;
        }
        if (a_Role == ServerRole.Routing_Server && m_RoutingServer != null && m_RoutingServer.Connected == true)
        {
            return true;
        }
        if (a_Role == ServerRole.AccountServer && m_AccountServer != null && m_AccountServer.Connected == true)
        {
            return true;
        }

        return false;
    }
    #endregion

    #region Update
    private void Update()
    {
    }
    #endregion

    /// <summary>
    /// May return null: m_GameServer stays null until ConnectToOnlineServer builds one, and any
    /// other role gives null.
    /// </summary>
    public BaseTCPModule        GetRoleModule( ServerRole a_Role )
    {
        if ( a_Role == ServerRole.Routing_Server )
        {
            return m_RoutingServer;
        }
        if ( a_Role == ServerRole.Game_Server)
        {
            return m_GameServer;
        }
        if ( a_Role == ServerRole.AccountServer )
        {
            return m_AccountServer;
        }

        return null;
    }

    #region Message Handling
    // Lost internet
    public void HandleLossOfInternet()
    {
        // Either link being up is enough to report both the routing and game roles as disconnected
        // to NetworkManager; the account server is neither checked nor reported.
        if ((m_RoutingServer != null && m_RoutingServer.Connected == true) ||
            (m_GameServer != null && m_GameServer.Connected == true))
        {
            NetworkManager.OnDisconnect(ServerRole.Routing_Server);
            NetworkManager.OnDisconnect(ServerRole.Game_Server);
        }
    }
    #endregion

    #region Server Directed Debug Output
    public void ServerLogOutputEvent( string a_LogOutput )
    {
        Debug.LogError(a_LogOutput);
    }
    #endregion

    #region Send Handlers
    /// <summary>
    /// The message is dropped without notice if the target module is missing or not connected; only
    /// the routing and game roles are handled, so an AccountServer target sends nothing.
    /// </summary>
    public void SendBitCodedMessage(byte[] a_BitCode, ServerRole a_Target)
    {
        if (a_Target == ServerRole.Routing_Server)
        {
            if (m_RoutingServer != null && m_RoutingServer.Connected == true)
            {
                m_RoutingServer.SendBitCodedMessage(a_BitCode);
            }
        }
        else if (a_Target == ServerRole.Game_Server)
        {
            if (m_GameServer != null && m_GameServer.Connected == true)
            {
                m_GameServer.SendBitCodedMessage(a_BitCode);
            }
        }
    }

    #endregion

    #region Connection Handlers
    
    /// <summary>
    /// Does nothing if this module is already attempting a connection or is connected, or if
    /// InternetConnection reports no internet. Otherwise it connects to the resolved address on
    /// SERVER_PORT_TO_USE and marks the routing server active in NetworkManager.
    /// </summary>
    public void ConnectToRoutingServer( bool a_ShowMessages = true)
    {
        Debug.Log("Connect to Routing server");
        if (m_RoutingServer != null )
        {
            if (m_RoutingServer.m_AttemptingConnection == true || m_RoutingServer.Connected == true)
            {
                return;
            }
            if( InternetConnection.HasInternet() == true )
            {
                m_RoutingServer.Connect( new object[] { m_IPAddressToUse, SERVER_PORT_TO_USE } );
                NetworkManager.m_Instance.m_RoutingServerActive = true;
            }
        }
    }
    
    /// <summary>
    /// Same guards as ConnectToRoutingServer, but it connects on the fixed port 11113 and sets no
    /// NetworkManager flag.
    /// </summary>
    public void ConnectToAccountServer()
    {
        Debug.Log("CONNECTING TO ACCOUNT SERVER");
        if (m_AccountServer != null)
        {
            if (m_AccountServer.m_AttemptingConnection == true || m_AccountServer.Connected == true)
            {
                return;
            }
            if( InternetConnection.HasInternet() == true )
            {
                m_AccountServer.Connect( new object[] { m_IPAddressToUse, (int)11113});
            }
        }
    }

    

    /// <summary>
    /// Clears the static attempt flag, re-resolves DOMAIN_NAME with the same first-IPv4 rule and
    /// fallback as Awake, then retries the routing connection.
    /// </summary>
    public void InternetReturnedEvent()
    {
        m_AttemptingConnection = false;
        if (InternetConnection.HasInternet())
        {
            // Select IP Address
            // Look up Online IP Address.
            bool UseOnlineServers = true;
            if (UseOnlineServers == true)
            {
                try
                {
                    // Find the routing IP address.
                    IPAddress[] IPAddresses = Dns.GetHostAddresses(DOMAIN_NAME);
                    for (int i = 0; i < IPAddresses.Length; ++i)
                    {
                        if (IPAddresses[i] != null && IPAddresses[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            m_IPAddressToUse = IPAddresses[i].ToString();
                            Debug.Log("Using IP Address [" + m_IPAddressToUse + "] for Lobby Server.");
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Caught exception looking up Lobby server DNS - " + e);
                    m_IPAddressToUse = IP_ADDRESS;
                }
            }

            // Connect
            Debug.LogError("Starting connection call");
            ConnectToRoutingServer(false);
        }
    }    

    /// <summary>
    /// Replaces the game module: a connected old one is shut down and removed from m_ModuleRefList,
    /// then a new module with the next cycling ID is built and connected. SSL_TCP yields a
    /// WebsocketModule given a name, address, port and two false flags, while TCP yields an
    /// UnsecureTCPModule given address and port. Any other protocol type builds nothing and leaves
    /// m_GameServer as it was.
    /// </summary>
    public void ConnectToOnlineServer( ServerProtocolType a_ProtocolType, int a_Port, string a_IPAddress = "", Action a_OnceOffOnConnectCallback = null)
    {
        m_AttemptingConnection = true;

        // Only the empty-string default is swapped for the resolved address; a null argument is
        // passed on unchanged.
        if (a_IPAddress == string.Empty)
        {
            a_IPAddress = m_IPAddressToUse;
        }

        // Shut down any game server.
        if ( m_GameServer != null && m_GameServer.Connected == true)
        {
            m_GameServer.ShutdownModule();
            m_ModuleRefList.Remove((byte)m_GameServer.m_ModuleID[0]);
        }

        // Deal with which type
        byte ModuleID = GetNextModuleID();
        if (a_ProtocolType == ServerProtocolType.SSL_TCP)
        {
            m_GameServer = new WebsocketModule(ServerRole.Game_Server, ModuleID,
                                                null, 
                                                NetworkManager.OnDisconnect, 
                                                NetworkManager.OnConnected, 
                                                a_OnceOffOnConnectCallback);
            m_GameServer.Connect(new object[] { "GunscapeServer", a_IPAddress, a_Port, false, false });
        }
        else if (a_ProtocolType == ServerProtocolType.TCP)
        {
            m_GameServer = new UnsecureTCPModule(ServerRole.Game_Server, ModuleID,
                                                null,  
                                                NetworkManager.OnDisconnect, 
                                                NetworkManager.OnConnected, 
                                                a_OnceOffOnConnectCallback);
            m_GameServer.Connect(new object[] { a_IPAddress, a_Port });
        }

    }

    /// <summary>
    /// Shuts down the role's module but neither nulls the field nor removes it from
    /// m_ModuleRefList, so GetRoleModule still returns it afterwards.
    /// </summary>
    public void CloseServerConnection( ServerRole a_Role )
    {
        if (a_Role == ServerRole.AccountServer && m_AccountServer != null)
        {
            m_AccountServer.ShutdownModule();
        }
        else if (a_Role == ServerRole.Game_Server && m_GameServer != null)
        {
            m_GameServer.ShutdownModule();
        }
        else if (a_Role == ServerRole.Routing_Server && m_RoutingServer != null)
        {
            m_RoutingServer.ShutdownModule();
        }
    }

    #endregion 
    
    #region Server Selection

    //Find local IP
    public string LocalIPAddress()
    {
        // Stays null if both methods below fail, and that null is returned.
        string ip_address = null;
        try
        {
            // First attempt: the first IPv4 address listed for this machine's host name.
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    ip_address = ip.ToString();
                    break;
                }
            }
        }
        catch(Exception e)
        {
            Debug.LogError("Exception getting local IP Address the normal way. Exception [" + e + "]. Trying new way.");
        }

        // Phone doesn't support above method
        if (String.IsNullOrEmpty(ip_address) == true)
        {
            try
            {
                // Fallback: connecting a UDP socket sends no packet, but it makes the OS pick the
                // local interface that would route to that endpoint, and LocalEndPoint then
                // reports that interface's address.
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, 0))
                {
                    socket.Connect("10.0.2.4", 65530);
                    IPEndPoint endPoint = socket.LocalEndPoint as IPEndPoint;
                    ip_address = endPoint.Address.ToString();
                    socket.SafelyClose();
                }
            }
            catch ( Exception e)
            {
                Debug.LogError("Exception getting local IP address new way. Exception [" + e + "].");
            }
        }
        
        Debug.Log("Got local IP of [" + ip_address + "].");
        return ip_address;
    }
    #endregion
    
    #region Shut Server Down

    /// <summary>
    /// Raises the static shutdown flag first, then shuts down the game, routing and account modules
    /// in that order and empties the ID map.
    /// </summary>
    private void OnDestroy()
    {
        m_ClientShuttingDown = true;

        if (m_GameServer != null)
        {
            m_GameServer.ShutdownModule();
        }
        
        if (m_RoutingServer != null)
        {
            m_RoutingServer.ShutdownModule();
        }

        if (m_AccountServer != null)
        {
            m_AccountServer.ShutdownModule();
        }

        m_ModuleRefList.Clear();
    }

   #endregion

    #region StateObject
    /// <summary>
    /// Per-connection receive state: a byte buffer, a builder for data received so far, the socket
    /// being read, and a position into the buffer.
    /// </summary>
    public class StateObject
    {
        // Size of receive buffer.
        public const int BUFFER_SIZE = 1024000;

        // Receive buffer.
        public byte[] m_Buffer = new byte[BUFFER_SIZE];
        // Received data string.
        public StringBuilder m_SB = new StringBuilder();
        // Client socket.
        public Socket m_WorkSocket = null;
        // Buffer position
        public int m_BufferCounter = 0;
    }
    #endregion
}
