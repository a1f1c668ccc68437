/*
 * Wraps a request envelope in a Lidgren outgoing message: the request is protobuf-serialized and
 * its bytes are written into a message created with exactly that capacity.
 */
using Lidgren.Network;
using System.IO;

namespace LidgrenServer
{
    public class NetHelper
    {
        public static NetOutgoingMessage Create(NetPeer netPeer,GameMessageRequest msgObj)
        {
            byte[] data;
            using (var m = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(m, msgObj); 
                data = m.ToArray();
            }
            NetOutgoingMessage message = netPeer.CreateMessage(data.Length);
            message.Write(data);
            return message;
        }
    }
}
