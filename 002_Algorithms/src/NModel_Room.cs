/*
 * Declares a room model class that has no members or behaviour.
 */
using System.Net.Sockets;

public class NModel_Room
{
}
