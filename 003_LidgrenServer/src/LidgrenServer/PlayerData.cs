/*
 * Defines protobuf contracts for a player's economic and landscape state: wallet, loan and asset
 * totals, a list of owned patches, aggregate landscape indicators and two float series. Each patch
 * is described by the asset, investment and landscape fields of PatchData. These classes carry
 * data only and can be passed as T to the envelope Create helpers.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LidgrenServer
{
    [ProtoContract]
    public class PlayerData
    {
        /// <summary>
        /// Peers identify fields by tag numbers, not member names, so changing or reusing a tag
        /// breaks exchange with peers whose contract differs.
        /// </summary>
        [ProtoMember(1)]
        public int walletCash { get; set; }
        [ProtoMember(2)]
        public int walletLoan { get; set; }
        [ProtoMember(3)]
        public int assetValue { get; set; }
        /// <summary>
        /// protobuf-net writes no entries for an empty list, and on read it leaves the property
        /// null when none were sent.
        /// </summary>
        [ProtoMember(4)]
        public List<PatchData> ownedPatch { get; set; }
        [ProtoMember(5)]
        public float landscapeInfDataCarbonStock { get; set; }
        [ProtoMember(6)]
        public float landscapeInfDataBiodifersity { get; set; }
        [ProtoMember(7)]
        public float landscapeInfDataFoodSecurity { get; set; }
        [ProtoMember(8)]
        public int landscapeInfDataCount { get; set; }
        [ProtoMember(9)]
        public int dataCount { get; set; }
        [ProtoMember(10)]
        public List<float> arrFood { get; set; }
        [ProtoMember(11)]
        public List<float> arrBiodiff { get; set; }

    }

    /// <summary>
    /// Uses public fields instead of properties; protobuf-net maps both the same way through
    /// ProtoMember.
    /// </summary>
    [ProtoContract]
    public class PatchData
    {
        [ProtoMember(1)]
        public int patchType;
        [ProtoMember(2)]
        public int patchState;
        [ProtoMember(3)]
        public int assetType;
        [ProtoMember(4)]
        public int assetPatchType;
        [ProtoMember(5)]
        public int assetCost;
        [ProtoMember(6)]
        public int assetInvestation;
        [ProtoMember(7)]
        public int assetMortage;
        [ProtoMember(8)]
        public int assetValue;
        [ProtoMember(9)]
        public int assetInvestationDuration;
        [ProtoMember(10)]
        public int assetCurrentInvestationDuration;
        [ProtoMember(11)]
        public int assetReinvestCount;
        [ProtoMember(12)]
        public int assetCooldownTurn;
        [ProtoMember(13)]
        public float landscapeDataCarbonStock;
        [ProtoMember(14)]
        public float landscapeDataBiodifersity;
        [ProtoMember(15)]
        public float landscapeDataFoodSecurity;
        [ProtoMember(16)]
        public int landscapeDataCount;
        [ProtoMember(17)]
        public bool assetIsRent;
        [ProtoMember(18)]
        public bool assetIsPayOnInvest;


    }
}
