/*
 * Protobuf envelopes for client requests and server responses. Each carries a type enum, a raw
 * byte payload and a CheckSum string, and a response also carries a success flag and a text
 * message. Tag numbers set the wire layout, so both ends must use the same numbers.
 */
using System;
using ProtoBuf;

namespace LidgrenServer
{
    [ProtoContract]
    public class GameMessageRequest
    {
		[ProtoMember(1)]
        public GameMessageRequestType RequestType {get;set;}
		[ProtoMember(2,DynamicType=true)]
        public byte[] MsgObject {get;set;}
		[ProtoMember(3)]
        public Guid SenderId {get;set;}
		[ProtoMember(4)]
        public string CheckSum {get;set;}
    }

    [ProtoContract]
    public class GameMessageRespond
    {
		[ProtoMember(1)]
        public GameMessageRespondType RespondType {get;set;}
		[ProtoMember(2)]
        public Boolean IsSuccess {get;set;}
		[ProtoMember(3)]
        public String message {get;set;}
		[ProtoMember(4)]
        public byte[] MsgObject {get;set;}
		[ProtoMember(5)]
        public string CheckSum {get;set;}
    }
}
