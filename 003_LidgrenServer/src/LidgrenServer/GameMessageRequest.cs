/*
 * Builds encrypted request envelopes. The payload object is protobuf-serialized, encrypted through
 * AesEncryption, stored in MsgObject and stamped with an MD5 checksum of those encrypted bytes.
 * The two Create overloads differ only in whether SenderId is filled; without it SenderId stays
 * Guid.Empty. NetHelper.Create then serializes a finished request into an outgoing message.
 */
using ProtoBuf;
using System;
using System.IO;
using System.Security.Cryptography;

namespace LidgrenServer
{
    //Game Request From Client Or Server
    [ProtoContract]
    public class GameMessageRequest
    {

        //type of request
        [ProtoMember(1)]
        public GameMessageRequestType RequestType { get; set; } 

        //Object message
        [ProtoMember(2,DynamicType=true)]
        public byte[] MsgObject { get; set; }


        //Player Guid
        [ProtoMember(3)]
        public Guid SenderId { get; set; }


        //Checksum
        [ProtoMember(4)]
        public string CheckSum { get; set; }
    }

    //Util for game message
    public static class GameMessageRequestUtil
    {
        //create request message
        public static GameMessageRequest Create<T>(GameMessageRequestType type, T obj)
        {
            byte[] data;
            using (var m = new MemoryStream())
            {
                Serializer.Serialize(m, obj);
                data = m.ToArray();
            }
            data = AesEncryption.Encrypt(data);
            GameMessageRequest msgObj = new GameMessageRequest { RequestType = type, MsgObject = data };
            using(MD5 md5 = MD5.Create())
            {
                // The checksum covers the ciphertext, not the plain payload, and is written as
                // dash-separated uppercase hex pairs, so bytes 0x0A 0xFF give 0A-FF. A receiver
                // compares it by hashing MsgObject before decrypting.
                msgObj.CheckSum = BitConverter.ToString(md5.ComputeHash(msgObj.MsgObject));
            }
            return msgObj;
        }

        public static GameMessageRequest Create<T>(GameMessageRequestType type, Guid senderID, T obj)
        {
            byte[] data;
            using (var m = new MemoryStream())
            {
                Serializer.Serialize(m, obj);
                data = m.ToArray();
            }
            data = AesEncryption.Encrypt(data);
            GameMessageRequest msgObj = new GameMessageRequest { RequestType = type, MsgObject = data,  SenderId = senderID};
            using(MD5 md5 = MD5.Create())
            {
                msgObj.CheckSum = BitConverter.ToString(md5.ComputeHash(msgObj.MsgObject));
            }
            return msgObj;
        }

    }




}
