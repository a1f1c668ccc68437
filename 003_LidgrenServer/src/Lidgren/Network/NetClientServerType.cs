/*
 * Holds the two type strings exchanged in discovery responses.
 */
namespace Lidgren.Network
{
	public class NetClientServerType{
		public static string Initiator = "Initiator";
		public static string Follower = "Follower";
	}
}
