/*
 * Builds and reads encrypted response envelopes that carry a response type, a success flag, an
 * optional text message and a payload. Create serializes the payload, encrypts it and stores an
 * MD5 checksum of the encrypted bytes. Serialize and Deserialize convert the whole envelope to and
 * from wire bytes, and GetMessage decrypts MsgObject and decodes it as T. On receipt, Deserialize
 * comes first and GetMessage second.
 */
using ProtoBuf;
using System;
using System.IO;
using System.Security.Cryptography;

namespace LidgrenServer
{
    //Game Request Respond From Client Or Server
    [ProtoContract]
    public class GameMessageRespond
    {

        //type of respond
        [ProtoMember(1)]
        public GameMessageRespondType RespondType { get; set; }             

        [ProtoMember(2)]
        public bool IsSuccess { get; set; }       

        [ProtoMember(3)]
        public string message { get; set; }


        //Object message
        [ProtoMember(4)]
        public byte[] MsgObject { get; set; }
        
        [ProtoMember(5)]
        public string CheckSum { get; set; }
    }

    //Util for game message
    public static class GameMessageRespondUtil
    {
        //create respond message
        public static GameMessageRespond Create<T>(GameMessageRespondType type, T obj, bool status = true, string msg = null)
        {
            byte[] data;
            using (var m = new MemoryStream())
            {
                Serializer.Serialize(m, obj);
                data = m.ToArray();
            }
            data = AesEncryption.Encrypt(data);
            GameMessageRespond msgObj = new GameMessageRespond { RespondType = type, IsSuccess = status, message = msg, MsgObject = data };
            using(MD5 md5 = MD5.Create())
            {
                // The hash is taken over the encrypted MsgObject, matching the request side, so
                // both envelope kinds can be checked the same way.
                msgObj.CheckSum = BitConverter.ToString(md5.ComputeHash(msgObj.MsgObject));
            }
            return msgObj;
        }

        //serialize game respond
        public static byte[] Serialize(GameMessageRespond obj)
        {
            byte[] result;
            using (var m = new MemoryStream())
            {
                Serializer.Serialize(m, obj);
                result = m.ToArray();
            }
            return result;
        }

        //deserialize game message data
        public static T GetMessage<T>(this GameMessageRespond obj)
        {
            T result;
            // Decryption runs before protobuf decoding, mirroring Create. A payload encrypted
            // under another key fails inside Decrypt, and CheckSum is not consulted here.
            using (var m = new MemoryStream(AesEncryption.Decrypt(obj.MsgObject)))
                result = Serializer.Deserialize<T>(m);
            return result;
        }

        //deserialize game respond data
        public static GameMessageRespond Deserialize(byte[] userByte)
        {
            GameMessageRespond obj;
            using (var m = new MemoryStream(userByte))
                obj = Serializer.Deserialize<GameMessageRespond>(m);
            return obj;
        }
    }
}
