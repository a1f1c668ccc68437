namespace LidgrenServer
{
    /// <summary>
    /// Numbered from 1, so 0 is never a valid data message type. A new member takes the next free
    /// number rather than reusing one.
    /// </summary>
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

    /// <summary>
    /// Values follow declaration order from 0, so inserting or moving a member renumbers every
    /// member after it. Both sides must use the same order.
    /// </summary>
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

    /// <summary>
    /// Same rule as the request types: each value comes from the member's position, so new members
    /// go at the end.
    /// </summary>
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

    /// <summary>
    /// Byte-backed, with values by position: none = 0, human = 1, computer = 2.
    /// </summary>
    public enum GovType : byte {
        none, human, computer
    }

    public enum GovGoal : byte {
        easy, hard, custom
    }

    // Id of every in-game GameDataMessage.
    public enum GameObjectType
    {
        GENERAL
    }

    // The government's seat: its queue among LidgrenNetworkManager.LogicQueues.
    public enum GameRole
    {
        /// <summary>
        /// Same value as PlayerType.Government. The four player seats take indices 0 to 3.
        /// </summary>
        GOV = 4
    }

    public enum PlayerType
    {
        Government = 4
    }
}
