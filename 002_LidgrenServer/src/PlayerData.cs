/*
 * Protobuf contract for one player's state: wallet cash and loan, asset value, the owned PatchData
 * list, aggregated landscape scores and counts, and float series for food and biodiversity. The
 * lists have no initializer here, and protobuf-net writes nothing for an empty list, so a receiver
 * may find them null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LidgrenServer
{
    [ProtoContract]
    public class PlayerData
    {
		[ProtoMember(1)]
        public int walletCash {get;set;}
		[ProtoMember(2)]
        public int walletLoan {get;set;} 
		[ProtoMember(3)]
        public int assetValue {get;set;}
		[ProtoMember(4)]
        public List<PatchData> ownedPatch {get;set;}
		[ProtoMember(5)]
        public float landscapeInfDataCarbonStock {get;set;}
		[ProtoMember(6)]
        public float landscapeInfDataBiodifersity {get;set;}
		[ProtoMember(7)]
        public float landscapeInfDataFoodSecurity {get;set;}
		[ProtoMember(8)]
        public int landscapeInfDataCount {get;set;}
		[ProtoMember(9)]
        public int dataCount {get;set;}
		[ProtoMember(10)]
        public List<float> arrFood {get;set;}
		[ProtoMember(11)]
        public List<float> arrBiodiff {get;set;}
     }
}
