/*
 * Protobuf contract describing one land patch: its patch state, the asset placed on it with cost,
 * investment, mortgage, value, durations, reinvest count and cooldown, three float landscape
 * scores, a count, and rent and pay-on-invest flags. The fields are public fields, not properties,
 * tagged 1 to 18. Each tag fixes a field's position on the wire, so renumbering or reusing a tag
 * makes one side read values into the wrong field. PlayerData embeds these as its ownedPatch list.
 */
using ProtoBuf;

namespace LidgrenServer
{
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
