/*
 * Defines a protobuf envelope for game data that carries an id, a message type, a sender player
 * number and an already serialized payload, plus helpers to build, flatten and restore it. Create
 * serializes the payload object into MsgObject, Serialize turns the whole envelope into bytes for
 * sending, Deserialize reverses that on receipt, and GetMessage then decodes MsgObject into the
 * expected type. Unlike the request and respond envelopes, this payload is left unencrypted and
 * carries no checksum.
 */
using ProtoBuf;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace LidgrenServer
{
    //Game Data Request From Client Or Server
    [ProtoContract]
    public class GameDataMessage
    {

        [ProtoMember(1)]
        public int Id { get; set; }

        //type of message
        [ProtoMember(2)]
        public GameDataMessageType Type { get; set; }


        [ProtoMember(3)]
        public int SenderPlayer { get; set; }


        //Object message
        [ProtoMember(4, DynamicType = true)]
        public byte[] MsgObject { get; set; }
    }

    //Util for game data message
    public static class GameDataMessageUtil
    {
        public static GameDataMessage Create<T>(GameDataMessageType type, int id, T obj,int senderPlayer)
        {
            byte[] data;
            using (var m = new MemoryStream())
            {
                Serializer.Serialize(m, obj);
                data = m.ToArray();
            }

            GameDataMessage msgObj = new GameDataMessage
            {
                Id = id,
                Type = type,
                MsgObject = data, 
                SenderPlayer = senderPlayer
            };
            return msgObj;
        }

        //deserialize game request data
        public static T GetMessage<T>(this GameDataMessage obj)
        {
            // T must match the type used in Create, because protobuf bytes carry no type name and
            // a different contract would map the tags onto the wrong fields.
            T result;
            using (var m = new MemoryStream(obj.MsgObject))
                result = Serializer.Deserialize<T>(m);
            return result;
        }


        //serialize data message
        public static byte[] Serialize(GameDataMessage obj)
        {
            byte[] result;
            using (var m = new MemoryStream())
            {
                Serializer.Serialize(m, obj);
                result = m.ToArray();
            }
            return result;
        }


        //deserialize data message
        public static GameDataMessage Deserialize(byte[] userByte)
        {
            GameDataMessage obj;
            using (var m = new MemoryStream(userByte))
                obj = Serializer.Deserialize<GameDataMessage>(m);
            return obj;
        }
    }
}
