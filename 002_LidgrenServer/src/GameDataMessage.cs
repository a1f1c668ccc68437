using System;
using ProtoBuf;

namespace LidgrenServer
{
    public enum GameDataMessageType
    {
        InitPosition = 1,
        RollDice = 2,
        BuyLand = 3,
        Trade = 4,
        TakeLoan = 5,
        Reinvest = 6,
        EndTurn = 7,
        MapInit = 8,
        SynchPlayer = 9,
        StartGovTurn = 10,
        EndGovTurn = 11,
        GovAction = 12,
        GovFundMoney = 13,
        GovMakePay = 14,
        RollPosition = 15,
        AuctionStart = 16,
        AuctionRaise = 17,
        AuctionUpdate = 18,
        AuctionSkip = 19,
        MarketDynamicSync = 20,
        SuggestPolicy = 21,
        VoteToEnd = 22,
        PlayerDisconnected = 23,
        PlayerReconnected = 24
    }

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
