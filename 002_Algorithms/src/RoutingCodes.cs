/// <summary>
/// Adds routing-server message codes to the inherited NetworkCodes set, each a public static
/// NetworkCodePair built from a fixed number. Room, player, address, data, group and matchmaking
/// codes use 52 through 64, and the room-ready response and join request codes use 148 through 150.
/// The fields are not readonly, so they can be reassigned at runtime.
/// </summary>
public class RoutingCodes : NetworkCodes
{
    public static NetworkCodePair REQUEST_ACTIVE_PLAYERS = new NetworkCodePair(52);
    public static NetworkCodePair SERVER_ADD_ROOM = new NetworkCodePair(53);
    public static NetworkCodePair SERVER_REMOVE_ROOM = new NetworkCodePair(54);
    public static NetworkCodePair SERVER_ADD_PLAYER = new NetworkCodePair(55);
    public static NetworkCodePair SERVER_REMOVE_PLAYER = new NetworkCodePair(56);
    public static NetworkCodePair REQUEST_ROOM_ADDRESS = new NetworkCodePair(57);
    public static NetworkCodePair REQUEST_CREATE_ADDRESS = new NetworkCodePair(58);
    public static NetworkCodePair GAME_DATA = new NetworkCodePair(59);
    public static NetworkCodePair SERVER_DATA = new NetworkCodePair(60);
    public static NetworkCodePair SERVER_GROUP = new NetworkCodePair(61);

    public static NetworkCodePair SYNC_ADDRESSES = new NetworkCodePair(62);
    public static NetworkCodePair VALID_ADDRESSES = new NetworkCodePair(63);
    public static NetworkCodePair MATCHMAKE_GAME = new NetworkCodePair(64);

    public static NetworkCodePair ROOM_READY_RESPONSE = new NetworkCodePair(148);
    public static NetworkCodePair ROUTING_JOIN_REQUEST = new NetworkCodePair(149);
    public static NetworkCodePair FAILED_JOIN_REQUEST = new NetworkCodePair(150);
}
