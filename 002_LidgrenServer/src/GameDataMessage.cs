/*
 * Protobuf contract for an in-game message carrying a type, a sender player number and an opaque
 * byte payload.
 */
using System;
using ProtoBuf;

namespace LidgrenServer
{
    [ProtoContract]
    public class GameDataMessage
    {
		[ProtoMember(1)]
        public int Id {get;set;}
		[ProtoMember(2)]
		public GameDataMessageType Type {get;set;}
		[ProtoMember(3)]
        public int SenderPlayer {get;set;}
		[ProtoMember(4,DynamicType=true)]
        public byte[] MsgObject {get;set;}
    }
}
