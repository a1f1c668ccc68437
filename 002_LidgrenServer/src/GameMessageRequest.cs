using System;
using ProtoBuf;

namespace LidgrenServer
{
    public enum GameMessageRequestType
    {
        CreateUserRequest,
        AuthenticateUserRequest,
        GuestEnterRequest,
        CreateRoomRequest,
        SearchRoomRequest,
        JoinRoomRequest,
        LeaveRoomRequest,
        BroadcastRoomRequest,
        ReconnectRoomRequest,
        DisconnectRequest,
        ReadyUpRequest,
        StartRoomRequest,
        LogOutRequest,
        BeginGamePhase1,
        BeginGamePhase2,
        AuthenticateUserFBRequest,
        StatisticUpdate,
        ChangePositionRequest,
        RefreshRoomRequest,
        AvatarChangeRequest,
        KickPlayerRequest,
        PlayGovRequest,
        AddAIRequest,
        RemAIRequest
    }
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

    public enum GameMessageRespondType
    {
        CreateUserRespond,
        AuthenticateUserRespond,
        GuestEnterRespond,
        CreateRoomRespond,
        SearchRoomRespond,
        JoinRoomRespond,
        LeaveRoomRespond,
        BroadcastRoomRespond,
        BroadcastRoom,
        ReconnectRoomRespond,
        UpdateRoomInfo,
        ReadyUpResponse,
        StartRoomRespond,
        LogOutRespond,
        ReconnectInformation,
        BeginGamePhase1,
        BeginGamePhase2,
        StatisticUpdate,
        ChangePositionRespond,
        RefreshRoomRespond,
        AvatarChangedRespond,
        KickPlayerRespond,
        PlayGovRespond,
        AddAIRespond,
        RemAIRespond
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
