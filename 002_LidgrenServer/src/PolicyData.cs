/*
 * Protobuf contract for one policy rule, keyed by an asset type, with ban flag and probability,
 * return, buy price, community flag and turn duration.
 */
using ProtoBuf;

namespace LidgrenServer
{
    [ProtoContract]
    public class PolicyData
    {
		[ProtoMember(1)]
        public int assetType {get;set;}
		[ProtoMember(2)]
        public bool isBan {get;set;}
		[ProtoMember(3)]
        public int banProbability {get;set;}
		[ProtoMember(4)]
        public int returnInvest {get;set;}
		[ProtoMember(5)]
        public bool isAllAsset {get;set;}
		[ProtoMember(6)]
        public int buyPrice {get;set;}
		[ProtoMember(7)]
        public bool goesToCommunity {get;set;}
		[ProtoMember(8)]
        public int turnDuration {get;set;}
    }
}
