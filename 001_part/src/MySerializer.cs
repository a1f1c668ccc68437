/*
 * Converts the game's message, player, patch, policy, room and user types, plus a set of pair
 * types, to and from the protocol buffer wire format. It does this directly through protobuf-net's
 * ProtoWriter and ProtoReader rather than by reflection. GetKeyImpl turns a Type into an integer
 * key using the knownTypes table, and Serialize and Deserialize switch on that key to reach one
 * typed Write or Read overload. Each Write emits only non-default members as numbered fields and
 * nests other known types as length-delimited sub-items. Each Read loops over field headers,
 * creates its target lazily, merges values into it and skips unknown field numbers. The only state
 * shared between calls is the static key table, which is only read after initialisation.
 */
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using LidgrenServer;

/// <summary>
/// Hooks into protobuf-net by deriving from TypeModel. GetKeyImpl, Serialize and Deserialize are
/// the only members the base class reaches; every private Write and Read overload is picked by the
/// compiler from the static type of its argument. Supporting another type therefore takes four
/// changes: a Write and Read pair, a knownTypes entry, and a case with the same number in both
/// switches at the end of the class.
/// </summary>
public sealed class MySerializer : TypeModel {
    /// <summary>
    /// Gives each supported type the integer key that Serialize and Deserialize switch on. Lookup
    /// is by exact Type, so Tuple&lt;int,int&gt; and Tuple&lt;int,float&gt; get separate keys and a
    /// derived class is not found at all. A key listed here but missing from a switch makes
    /// Serialize write nothing and Deserialize return null without error. The dictionary is filled
    /// once in the static initializer and never modified afterwards.
    /// </summary>
    private static readonly Dictionary<System.Type, int> knownTypes = new Dictionary<System.Type,int>(){
		{typeof(GameDataMessageType), 0}
		,{typeof(GameDataMessage), 1}
		,{typeof(GameMessageRequestType), 2}
		,{typeof(GameMessageRequest), 3}
		,{typeof(GameMessageRespondType), 4}
		,{typeof(GameMessageRespond), 5}
		,{typeof(PlayerData), 6}
		,{typeof(PatchData), 7}
		,{typeof(PolicyData), 8}
		,{typeof(GovType), 9}
		,{typeof(GovGoal), 10}
		,{typeof(Room), 11}
		,{typeof(Tuple<int,int>), 12}
		,{typeof(Tuple<int,float>), 13}
		,{typeof(Tuple<string,string>), 14}
		,{typeof(Tuple<User,string>), 15}
		,{typeof(Tuple<Room,string>), 16}
		,{typeof(Tuple<Room,int>), 17}
		,{typeof(Tuple<User,Tuple<int,int>>), 18}
		,{typeof(Tuple<User,Tuple<Room,int>>), 19}
		,{typeof(Tuple<List<int>,Room>), 20}
		,{typeof(Tuple<List<Tuple<int,float>>,List<int>>), 21}
		,{typeof(Tuple<int,PolicyData>), 22}
		,{typeof(Tuple<int,List<int>>), 23}
		,{typeof(User), 24}
		,{typeof(AesEncryption), 25}
		,{typeof(APIKey), 26}
	};
    /// <summary>
    /// Writes the enum as field 1 of a message, translating each member to a fixed wire number from
    /// 1 to 24 instead of casting it. For example, EndTurn becomes header byte 8 (field 1 shifted
    /// left three bits, wire type varint 0) followed by byte 7. A value with no named member
    /// reaches the default branch, and ThrowEnumException stops the write. These literals must stay
    /// equal to the members' own numeric values, because the Read overload matches on the cast
    /// value.
    /// </summary>
    private static void Write(GameDataMessageType a, ProtoWriter b) {
        // The header goes out before the switch runs. If the value is undefined, the exception
        // arrives after the header has already been written, so the output from that writer cannot
        // be used.
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
        switch (a) {
            default :
                ProtoWriter.ThrowEnumException(b, a);
                break;
                case GameDataMessageType.InitPosition :
                    ProtoWriter.WriteInt32(1, b);
                break;
                case GameDataMessageType.RollDice :
                    ProtoWriter.WriteInt32(2, b);
                break;
                case GameDataMessageType.BuyLand :
                    ProtoWriter.WriteInt32(3, b);
                break;
                case GameDataMessageType.Trade :
                    ProtoWriter.WriteInt32(4, b);
                break;
                case GameDataMessageType.TakeLoan :
                    ProtoWriter.WriteInt32(5, b);
                break;
                case GameDataMessageType.Reinvest :
                    ProtoWriter.WriteInt32(6, b);
                break;
                case GameDataMessageType.EndTurn :
                    ProtoWriter.WriteInt32(7, b);
                break;
                case GameDataMessageType.MapInit :
                    ProtoWriter.WriteInt32(8, b);
                break;
                case GameDataMessageType.SynchPlayer :
                    ProtoWriter.WriteInt32(9, b);
                break;
                case GameDataMessageType.StartGovTurn :
                    ProtoWriter.WriteInt32(10, b);
                break;
                case GameDataMessageType.EndGovTurn :
                    ProtoWriter.WriteInt32(11, b);
                break;
                case GameDataMessageType.GovAction :
                    ProtoWriter.WriteInt32(12, b);
                break;
                case GameDataMessageType.GovFundMoney :
                    ProtoWriter.WriteInt32(13, b);
                break;
                case GameDataMessageType.GovMakePay :
                    ProtoWriter.WriteInt32(14, b);
                break;
                case GameDataMessageType.RollPosition :
                    ProtoWriter.WriteInt32(15, b);
                break;
                case GameDataMessageType.AuctionStart :
                    ProtoWriter.WriteInt32(16, b);
                break;
                case GameDataMessageType.AuctionRaise :
                    ProtoWriter.WriteInt32(17, b);
                break;
                case GameDataMessageType.AuctionUpdate :
                    ProtoWriter.WriteInt32(18, b);
                break;
                case GameDataMessageType.AuctionSkip :
                    ProtoWriter.WriteInt32(19, b);
                break;
                case GameDataMessageType.MarketDynamicSync :
                    ProtoWriter.WriteInt32(20, b);
                break;
                case GameDataMessageType.SuggestPolicy :
                    ProtoWriter.WriteInt32(21, b);
                break;
                case GameDataMessageType.VoteToEnd :
                    ProtoWriter.WriteInt32(22, b);
                break;
                case GameDataMessageType.PlayerDisconnected :
                    ProtoWriter.WriteInt32(23, b);
                break;
                case GameDataMessageType.PlayerReconnected :
                    ProtoWriter.WriteInt32(24, b);
                break;
        }
    }
    /// <summary>
    /// Reads one varint at the reader's current position and maps it back to a member by comparing
    /// it with each member's underlying number. The parameter a is never looked at, and c starts at
    /// the enum default. A number with no matching member, such as 99, goes to ThrowEnumException.
    /// No field header is consumed here, so the caller must already have read the header for the
    /// field that carries the value.
    /// </summary>
    private static GameDataMessageType Read(GameDataMessageType a, ProtoReader b) {
        GameDataMessageType c = default(GameDataMessageType);
        // For the numbers 1 through 24 this decodes a single-byte varint. For example, the byte
        // 0x12 gives 18, which the switch below resolves to AuctionUpdate.
        int d = b.ReadInt32();
        switch (d) {
            default :
                b.ThrowEnumException(typeof(GameDataMessageType), d);
                break;
                case (int)GameDataMessageType.InitPosition :
                    c = GameDataMessageType.InitPosition;
                break;
                case (int)GameDataMessageType.RollDice :
                    c = GameDataMessageType.RollDice;
                break;
                case (int)GameDataMessageType.BuyLand :
                    c = GameDataMessageType.BuyLand;
                break;
                case (int)GameDataMessageType.Trade :
                    c = GameDataMessageType.Trade;
                break;
                case (int)GameDataMessageType.TakeLoan :
                    c = GameDataMessageType.TakeLoan;
                break;
                case (int)GameDataMessageType.Reinvest :
                    c = GameDataMessageType.Reinvest;
                break;
                case (int)GameDataMessageType.EndTurn :
                    c = GameDataMessageType.EndTurn;
                break;
                case (int)GameDataMessageType.MapInit :
                    c = GameDataMessageType.MapInit;
                break;
                case (int)GameDataMessageType.SynchPlayer :
                    c = GameDataMessageType.SynchPlayer;
                break;
                case (int)GameDataMessageType.StartGovTurn :
                    c = GameDataMessageType.StartGovTurn;
                break;
                case (int)GameDataMessageType.EndGovTurn :
                    c = GameDataMessageType.EndGovTurn;
                break;
                case (int)GameDataMessageType.GovAction :
                    c = GameDataMessageType.GovAction;
                break;
                case (int)GameDataMessageType.GovFundMoney :
                    c = GameDataMessageType.GovFundMoney;
                break;
                case (int)GameDataMessageType.GovMakePay :
                    c = GameDataMessageType.GovMakePay;
                break;
                case (int)GameDataMessageType.RollPosition :
                    c = GameDataMessageType.RollPosition;
                break;
                case (int)GameDataMessageType.AuctionStart :
                    c = GameDataMessageType.AuctionStart;
                break;
                case (int)GameDataMessageType.AuctionRaise :
                    c = GameDataMessageType.AuctionRaise;
                break;
                case (int)GameDataMessageType.AuctionUpdate :
                    c = GameDataMessageType.AuctionUpdate;
                break;
                case (int)GameDataMessageType.AuctionSkip :
                    c = GameDataMessageType.AuctionSkip;
                break;
                case (int)GameDataMessageType.MarketDynamicSync :
                    c = GameDataMessageType.MarketDynamicSync;
                break;
                case (int)GameDataMessageType.SuggestPolicy :
                    c = GameDataMessageType.SuggestPolicy;
                break;
                case (int)GameDataMessageType.VoteToEnd :
                    c = GameDataMessageType.VoteToEnd;
                break;
                case (int)GameDataMessageType.PlayerDisconnected :
                    c = GameDataMessageType.PlayerDisconnected;
                break;
                case (int)GameDataMessageType.PlayerReconnected :
                    c = GameDataMessageType.PlayerReconnected;
                break;
        }
        return c;
    }
    /// <summary>
    /// Encodes up to four fields: Id as field 1, Type as field 2 and SenderPlayer as field 3, all
    /// as varints, and MsgObject as field 4, a length-prefixed byte block. A field whose value is
    /// the default is left out entirely. A message with Id 0, SenderPlayer 0, the default Type and
    /// no payload therefore serializes to zero bytes, and the receiver keeps whatever its target
    /// already held for those members.
    /// </summary>
    private static void Write(GameDataMessage a, ProtoWriter b) {
        // Only the exact class is accepted. A derived instance makes ThrowUnexpectedSubtype fail
        // the call, because only the base members listed below would be written and Read recreates
        // a plain GameDataMessage.
        if (a.GetType() != typeof(GameDataMessage)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(GameDataMessage), a.GetType());
        }
        // Only exact zero is skipped. For example, Id 300 becomes header 0x08 followed by the
        // varint bytes 0xAC 0x02, while a negative Id such as -1 is still written and, under the
        // standard int32 varint rule, costs ten bytes.
        if (a.Id != (0)) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.Id, b);
        }
        // Type is omitted when it equals the enum's zero default. Otherwise it uses the same
        // member-to-number table as the standalone writer, under field 2, so the header byte is (2
        // << 3) | 0 = 16. EndTurn would therefore appear as 0x10 0x07.
        if (a.Type != default(GameDataMessageType)) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
            switch (a.Type) {
                default :
                    ProtoWriter.ThrowEnumException(b, a.Type);
                    break;
                    case GameDataMessageType.InitPosition :
                        ProtoWriter.WriteInt32(1, b);
                    break;
                    case GameDataMessageType.RollDice :
                        ProtoWriter.WriteInt32(2, b);
                    break;
                    case GameDataMessageType.BuyLand :
                        ProtoWriter.WriteInt32(3, b);
                    break;
                    case GameDataMessageType.Trade :
                        ProtoWriter.WriteInt32(4, b);
                    break;
                    case GameDataMessageType.TakeLoan :
                        ProtoWriter.WriteInt32(5, b);
                    break;
                    case GameDataMessageType.Reinvest :
                        ProtoWriter.WriteInt32(6, b);
                    break;
                    case GameDataMessageType.EndTurn :
                        ProtoWriter.WriteInt32(7, b);
                    break;
                    case GameDataMessageType.MapInit :
                        ProtoWriter.WriteInt32(8, b);
                    break;
                    case GameDataMessageType.SynchPlayer :
                        ProtoWriter.WriteInt32(9, b);
                    break;
                    case GameDataMessageType.StartGovTurn :
                        ProtoWriter.WriteInt32(10, b);
                    break;
                    case GameDataMessageType.EndGovTurn :
                        ProtoWriter.WriteInt32(11, b);
                    break;
                    case GameDataMessageType.GovAction :
                        ProtoWriter.WriteInt32(12, b);
                    break;
                    case GameDataMessageType.GovFundMoney :
                        ProtoWriter.WriteInt32(13, b);
                    break;
                    case GameDataMessageType.GovMakePay :
                        ProtoWriter.WriteInt32(14, b);
                    break;
                    case GameDataMessageType.RollPosition :
                        ProtoWriter.WriteInt32(15, b);
                    break;
                    case GameDataMessageType.AuctionStart :
                        ProtoWriter.WriteInt32(16, b);
                    break;
                    case GameDataMessageType.AuctionRaise :
                        ProtoWriter.WriteInt32(17, b);
                    break;
                    case GameDataMessageType.AuctionUpdate :
                        ProtoWriter.WriteInt32(18, b);
                    break;
                    case GameDataMessageType.AuctionSkip :
                        ProtoWriter.WriteInt32(19, b);
                    break;
                    case GameDataMessageType.MarketDynamicSync :
                        ProtoWriter.WriteInt32(20, b);
                    break;
                    case GameDataMessageType.SuggestPolicy :
                        ProtoWriter.WriteInt32(21, b);
                    break;
                    case GameDataMessageType.VoteToEnd :
                        ProtoWriter.WriteInt32(22, b);
                    break;
                    case GameDataMessageType.PlayerDisconnected :
                        ProtoWriter.WriteInt32(23, b);
                    break;
                    case GameDataMessageType.PlayerReconnected :
                        ProtoWriter.WriteInt32(24, b);
                    break;
            }
        }
        // SenderPlayer follows the same zero-skipping varint rule as Id, under header byte 0x18.
        // For example, sender 2 becomes 0x18 0x02.
        if (a.SenderPlayer != (0)) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.SenderPlayer, b);
        }
        // A null payload writes nothing. A non-null payload, even an empty one, writes header 34,
        // which is (4 << 3) | 2 for a length-delimited field, then its length as a varint and then
        // the raw bytes.
        if (a.MsgObject != null) {
            ProtoWriter.WriteFieldHeader(4, WireType.String, b);
            ProtoWriter.WriteBytes(a.MsgObject, b);
        }
    }
    /// <summary>
    /// Reads fields until ReadFieldHeader returns 0, which marks the end of the current message or
    /// sub-item. The target is created only when the first field arrives, or after the loop if none
    /// did, so an empty input still yields a new GameDataMessage rather than null. When a is passed
    /// in non-null, values are merged into it, and fields absent from the input keep their previous
    /// values.
    /// </summary>
    private static GameDataMessage Read(GameDataMessage a, ProtoReader b) {
        // c holds the last Type decoded. If field 2 occurs more than once, each occurrence
        // overwrites a.Type in turn, so the last one wins.
        GameDataMessageType c = default(GameDataMessageType);
        int d;
        while ((d = b.ReadFieldHeader()) > 0) switch (d) {
            case 1 :
                // Every case repeats this lazy creation because any field number may be the first
                // one seen. NoteObject registers the new instance with the reader before any of
                // its members are filled in.
                if (a == null) {
                    GameDataMessage typedObject = new GameDataMessage();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.Id = b.ReadInt32();
                break;
            case 2 :
                if (a == null) {
                    GameDataMessage typedObject = new GameDataMessage();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // The raw number is checked against every member before anything is assigned. An
                // unknown value throws through ThrowEnumException and leaves a.Type unchanged.
                int f = b.ReadInt32();
                switch (f) {
                    default :
                        b.ThrowEnumException(typeof(GameDataMessageType), f);
                        break;
                        case (int)GameDataMessageType.InitPosition :
                            c = GameDataMessageType.InitPosition;
                        break;
                        case (int)GameDataMessageType.RollDice :
                            c = GameDataMessageType.RollDice;
                        break;
                        case (int)GameDataMessageType.BuyLand :
                            c = GameDataMessageType.BuyLand;
                        break;
                        case (int)GameDataMessageType.Trade :
                            c = GameDataMessageType.Trade;
                        break;
                        case (int)GameDataMessageType.TakeLoan :
                            c = GameDataMessageType.TakeLoan;
                        break;
                        case (int)GameDataMessageType.Reinvest :
                            c = GameDataMessageType.Reinvest;
                        break;
                        case (int)GameDataMessageType.EndTurn :
                            c = GameDataMessageType.EndTurn;
                        break;
                        case (int)GameDataMessageType.MapInit :
                            c = GameDataMessageType.MapInit;
                        break;
                        case (int)GameDataMessageType.SynchPlayer :
                            c = GameDataMessageType.SynchPlayer;
                        break;
                        case (int)GameDataMessageType.StartGovTurn :
                            c = GameDataMessageType.StartGovTurn;
                        break;
                        case (int)GameDataMessageType.EndGovTurn :
                            c = GameDataMessageType.EndGovTurn;
                        break;
                        case (int)GameDataMessageType.GovAction :
                            c = GameDataMessageType.GovAction;
                        break;
                        case (int)GameDataMessageType.GovFundMoney :
                            c = GameDataMessageType.GovFundMoney;
                        break;
                        case (int)GameDataMessageType.GovMakePay :
                            c = GameDataMessageType.GovMakePay;
                        break;
                        case (int)GameDataMessageType.RollPosition :
                            c = GameDataMessageType.RollPosition;
                        break;
                        case (int)GameDataMessageType.AuctionStart :
                            c = GameDataMessageType.AuctionStart;
                        break;
                        case (int)GameDataMessageType.AuctionRaise :
                            c = GameDataMessageType.AuctionRaise;
                        break;
                        case (int)GameDataMessageType.AuctionUpdate :
                            c = GameDataMessageType.AuctionUpdate;
                        break;
                        case (int)GameDataMessageType.AuctionSkip :
                            c = GameDataMessageType.AuctionSkip;
                        break;
                        case (int)GameDataMessageType.MarketDynamicSync :
                            c = GameDataMessageType.MarketDynamicSync;
                        break;
                        case (int)GameDataMessageType.SuggestPolicy :
                            c = GameDataMessageType.SuggestPolicy;
                        break;
                        case (int)GameDataMessageType.VoteToEnd :
                            c = GameDataMessageType.VoteToEnd;
                        break;
                        case (int)GameDataMessageType.PlayerDisconnected :
                            c = GameDataMessageType.PlayerDisconnected;
                        break;
                        case (int)GameDataMessageType.PlayerReconnected :
                            c = GameDataMessageType.PlayerReconnected;
                        break;
                }
                // The assignment happens only after the switch has found a matching member. For
                // example, wire value 7 sets a.Type to the member whose numeric value is 7.
                a.Type = c;
                break;
            case 3 :
                if (a == null) {
                    GameDataMessage typedObject = new GameDataMessage();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // Read as a plain varint with no range check, so any int32 the sender wrote,
                // including a negative one, is stored as is.
                a.SenderPlayer = b.ReadInt32();
                break;
            case 4 :
                if (a == null) {
                    GameDataMessage typedObject = new GameDataMessage();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                byte[] e;
                // AppendBytes is handed the current MsgObject, so incoming bytes are appended to
                // any payload already present rather than replacing it. For example, a target that
                // already held 3 bytes and then reads a field 4 of 2 bytes ends up with 5 bytes. A
                // repeated field 4 in one stream concatenates in the same way.
                if ((e = ProtoReader.AppendBytes(a.MsgObject, b)) != null) {
                    a.MsgObject = e;
                }
                break;
            // Unknown field numbers, such as fields added by a newer sender, are consumed with
            // SkipField. This keeps the loop aligned on the next header instead of failing.
            default :
                if (a == null) {
                    GameDataMessage typedObject = new GameDataMessage();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        // This is reached with a still null only when the loop saw no fields at all, for example a
        // zero-length sub-item. It guarantees a non-null return in that case.
        if (a == null) {
            GameDataMessage typedObject = new GameDataMessage();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }
    /// <summary>
    /// Writes the request enum as field 1 with wire numbers 0 through 23. CreateUserRequest maps to
    /// 0 here, so unlike the data-message enum, a zero on the wire is a real member. As with the
    /// other enum writers, each literal must equal that member's numeric value for Read to map it
    /// back.
    /// </summary>
    private static void Write(GameMessageRequestType a, ProtoWriter b) {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
        switch (a) {
            default :
                ProtoWriter.ThrowEnumException(b, a);
                break;
                case GameMessageRequestType.CreateUserRequest :
                    ProtoWriter.WriteInt32(0, b);
                break;
                case GameMessageRequestType.AuthenticateUserRequest :
                    ProtoWriter.WriteInt32(1, b);
                break;
                case GameMessageRequestType.GuestEnterRequest :
                    ProtoWriter.WriteInt32(2, b);
                break;
                case GameMessageRequestType.CreateRoomRequest :
                    ProtoWriter.WriteInt32(3, b);
                break;
                case GameMessageRequestType.SearchRoomRequest :
                    ProtoWriter.WriteInt32(4, b);
                break;
                case GameMessageRequestType.JoinRoomRequest :
                    ProtoWriter.WriteInt32(5, b);
                break;
                case GameMessageRequestType.LeaveRoomRequest :
                    ProtoWriter.WriteInt32(6, b);
                break;
                case GameMessageRequestType.BroadcastRoomRequest :
                    ProtoWriter.WriteInt32(7, b);
                break;
                case GameMessageRequestType.ReconnectRoomRequest :
                    ProtoWriter.WriteInt32(8, b);
                break;
                case GameMessageRequestType.DisconnectRequest :
                    ProtoWriter.WriteInt32(9, b);
                break;
                case GameMessageRequestType.ReadyUpRequest :
                    ProtoWriter.WriteInt32(10, b);
                break;
                case GameMessageRequestType.StartRoomRequest :
                    ProtoWriter.WriteInt32(11, b);
                break;
                case GameMessageRequestType.LogOutRequest :
                    ProtoWriter.WriteInt32(12, b);
                break;
                case GameMessageRequestType.BeginGamePhase1 :
                    ProtoWriter.WriteInt32(13, b);
                break;
                case GameMessageRequestType.BeginGamePhase2 :
                    ProtoWriter.WriteInt32(14, b);
                break;
                case GameMessageRequestType.AuthenticateUserFBRequest :
                    ProtoWriter.WriteInt32(15, b);
                break;
                case GameMessageRequestType.StatisticUpdate :
                    ProtoWriter.WriteInt32(16, b);
                break;
                case GameMessageRequestType.ChangePositionRequest :
                    ProtoWriter.WriteInt32(17, b);
                break;
                case GameMessageRequestType.RefreshRoomRequest :
                    ProtoWriter.WriteInt32(18, b);
                break;
                case GameMessageRequestType.AvatarChangeRequest :
                    ProtoWriter.WriteInt32(19, b);
                break;
                case GameMessageRequestType.KickPlayerRequest :
                    ProtoWriter.WriteInt32(20, b);
                break;
                case GameMessageRequestType.PlayGovRequest :
                    ProtoWriter.WriteInt32(21, b);
                break;
                case GameMessageRequestType.AddAIRequest :
                    ProtoWriter.WriteInt32(22, b);
                break;
                case GameMessageRequestType.RemAIRequest :
                    ProtoWriter.WriteInt32(23, b);
                break;
        }
    }
    /// <summary>
    /// Decodes a bare varint into a request type by matching it against each member's numeric
    /// value. For example, 11 resolves to StartRoomRequest. An unmatched number goes to
    /// ThrowEnumException, and the incoming a is not used.
    /// </summary>
    private static GameMessageRequestType Read(GameMessageRequestType a, ProtoReader b) {
        GameMessageRequestType c = default(GameMessageRequestType);
        int d = b.ReadInt32();
        switch (d) {
            default :
                b.ThrowEnumException(typeof(GameMessageRequestType), d);
                break;
                case (int)GameMessageRequestType.CreateUserRequest :
                    c = GameMessageRequestType.CreateUserRequest;
                break;
                case (int)GameMessageRequestType.AuthenticateUserRequest :
                    c = GameMessageRequestType.AuthenticateUserRequest;
                break;
                case (int)GameMessageRequestType.GuestEnterRequest :
                    c = GameMessageRequestType.GuestEnterRequest;
                break;
                case (int)GameMessageRequestType.CreateRoomRequest :
                    c = GameMessageRequestType.CreateRoomRequest;
                break;
                case (int)GameMessageRequestType.SearchRoomRequest :
                    c = GameMessageRequestType.SearchRoomRequest;
                break;
                case (int)GameMessageRequestType.JoinRoomRequest :
                    c = GameMessageRequestType.JoinRoomRequest;
                break;
                case (int)GameMessageRequestType.LeaveRoomRequest :
                    c = GameMessageRequestType.LeaveRoomRequest;
                break;
                case (int)GameMessageRequestType.BroadcastRoomRequest :
                    c = GameMessageRequestType.BroadcastRoomRequest;
                break;
                case (int)GameMessageRequestType.ReconnectRoomRequest :
                    c = GameMessageRequestType.ReconnectRoomRequest;
                break;
                case (int)GameMessageRequestType.DisconnectRequest :
                    c = GameMessageRequestType.DisconnectRequest;
                break;
                case (int)GameMessageRequestType.ReadyUpRequest :
                    c = GameMessageRequestType.ReadyUpRequest;
                break;
                case (int)GameMessageRequestType.StartRoomRequest :
                    c = GameMessageRequestType.StartRoomRequest;
                break;
                case (int)GameMessageRequestType.LogOutRequest :
                    c = GameMessageRequestType.LogOutRequest;
                break;
                case (int)GameMessageRequestType.BeginGamePhase1 :
                    c = GameMessageRequestType.BeginGamePhase1;
                break;
                case (int)GameMessageRequestType.BeginGamePhase2 :
                    c = GameMessageRequestType.BeginGamePhase2;
                break;
                case (int)GameMessageRequestType.AuthenticateUserFBRequest :
                    c = GameMessageRequestType.AuthenticateUserFBRequest;
                break;
                case (int)GameMessageRequestType.StatisticUpdate :
                    c = GameMessageRequestType.StatisticUpdate;
                break;
                case (int)GameMessageRequestType.ChangePositionRequest :
                    c = GameMessageRequestType.ChangePositionRequest;
                break;
                case (int)GameMessageRequestType.RefreshRoomRequest :
                    c = GameMessageRequestType.RefreshRoomRequest;
                break;
                case (int)GameMessageRequestType.AvatarChangeRequest :
                    c = GameMessageRequestType.AvatarChangeRequest;
                break;
                case (int)GameMessageRequestType.KickPlayerRequest :
                    c = GameMessageRequestType.KickPlayerRequest;
                break;
                case (int)GameMessageRequestType.PlayGovRequest :
                    c = GameMessageRequestType.PlayGovRequest;
                break;
                case (int)GameMessageRequestType.AddAIRequest :
                    c = GameMessageRequestType.AddAIRequest;
                break;
                case (int)GameMessageRequestType.RemAIRequest :
                    c = GameMessageRequestType.RemAIRequest;
                break;
        }
        return c;
    }
    /// <summary>
    /// Encodes a request as RequestType in field 1, MsgObject in field 2, SenderId in field 3 and
    /// CheckSum in field 4. Each field is skipped when it holds its default: the first member,
    /// null, Guid.Empty and null respectively. Derived classes are refused by the type check below.
    /// </summary>
    private static void Write(GameMessageRequest a, ProtoWriter b) {
        if (a.GetType() != typeof(GameMessageRequest)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(GameMessageRequest), a.GetType());
        }
        // The skip test names CreateUserRequest rather than default, and that member is written as
        // 0. A receiver therefore ends up with CreateUserRequest only if its target already holds
        // it, because an absent field 1 is never assigned on read. A bare CreateUserRequest with
        // nothing else set serializes to zero bytes.
        if (a.RequestType != GameMessageRequestType.CreateUserRequest) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            switch (a.RequestType) {
                default :
                    ProtoWriter.ThrowEnumException(b, a.RequestType);
                    break;
                    case GameMessageRequestType.CreateUserRequest :
                        ProtoWriter.WriteInt32(0, b);
                    break;
                    case GameMessageRequestType.AuthenticateUserRequest :
                        ProtoWriter.WriteInt32(1, b);
                    break;
                    case GameMessageRequestType.GuestEnterRequest :
                        ProtoWriter.WriteInt32(2, b);
                    break;
                    case GameMessageRequestType.CreateRoomRequest :
                        ProtoWriter.WriteInt32(3, b);
                    break;
                    case GameMessageRequestType.SearchRoomRequest :
                        ProtoWriter.WriteInt32(4, b);
                    break;
                    case GameMessageRequestType.JoinRoomRequest :
                        ProtoWriter.WriteInt32(5, b);
                    break;
                    case GameMessageRequestType.LeaveRoomRequest :
                        ProtoWriter.WriteInt32(6, b);
                    break;
                    case GameMessageRequestType.BroadcastRoomRequest :
                        ProtoWriter.WriteInt32(7, b);
                    break;
                    case GameMessageRequestType.ReconnectRoomRequest :
                        ProtoWriter.WriteInt32(8, b);
                    break;
                    case GameMessageRequestType.DisconnectRequest :
                        ProtoWriter.WriteInt32(9, b);
                    break;
                    case GameMessageRequestType.ReadyUpRequest :
                        ProtoWriter.WriteInt32(10, b);
                    break;
                    case GameMessageRequestType.StartRoomRequest :
                        ProtoWriter.WriteInt32(11, b);
                    break;
                    case GameMessageRequestType.LogOutRequest :
                        ProtoWriter.WriteInt32(12, b);
                    break;
                    case GameMessageRequestType.BeginGamePhase1 :
                        ProtoWriter.WriteInt32(13, b);
                    break;
                    case GameMessageRequestType.BeginGamePhase2 :
                        ProtoWriter.WriteInt32(14, b);
                    break;
                    case GameMessageRequestType.AuthenticateUserFBRequest :
                        ProtoWriter.WriteInt32(15, b);
                    break;
                    case GameMessageRequestType.StatisticUpdate :
                        ProtoWriter.WriteInt32(16, b);
                    break;
                    case GameMessageRequestType.ChangePositionRequest :
                        ProtoWriter.WriteInt32(17, b);
                    break;
                    case GameMessageRequestType.RefreshRoomRequest :
                        ProtoWriter.WriteInt32(18, b);
                    break;
                    case GameMessageRequestType.AvatarChangeRequest :
                        ProtoWriter.WriteInt32(19, b);
                    break;
                    case GameMessageRequestType.KickPlayerRequest :
                        ProtoWriter.WriteInt32(20, b);
                    break;
                    case GameMessageRequestType.PlayGovRequest :
                        ProtoWriter.WriteInt32(21, b);
                    break;
                    case GameMessageRequestType.AddAIRequest :
                        ProtoWriter.WriteInt32(22, b);
                    break;
                    case GameMessageRequestType.RemAIRequest :
                        ProtoWriter.WriteInt32(23, b);
                    break;
            }
        }
        // The payload is written once as a length-prefixed block under header 0x12. A null array
        // is omitted, so a receiver merging into an existing request keeps that request's old
        // payload.
        if (a.MsgObject != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, b);
            ProtoWriter.WriteBytes(a.MsgObject, b);
        }
        // BclHelpers.WriteGuid writes the Guid as its own nested message, which is why the header
        // uses the length-delimited wire type. A request with an empty Guid sends no sender field
        // at all.
        if (a.SenderId != (System.Guid.Empty)) {
            ProtoWriter.WriteFieldHeader(3, WireType.String, b);
            BclHelpers.WriteGuid(a.SenderId, b);
        }
        // The string is written as UTF-8 with a length prefix. Null is omitted, but an empty
        // string is still sent as header 0x22 with length 0.
        if (a.CheckSum != null) {
            ProtoWriter.WriteFieldHeader(4, WireType.String, b);
            ProtoWriter.WriteString(a.CheckSum, b);
        }
    }
    /// <summary>
    /// Rebuilds a request field by field, merging into a when it is non-null and otherwise creating
    /// one on the first field. RequestType, SenderId and CheckSum are overwritten by each
    /// occurrence. MsgObject is appended to, and unknown numbers are skipped.
    /// </summary>
    private static GameMessageRequest Read(GameMessageRequest a, ProtoReader b) {
        GameMessageRequestType c = default(GameMessageRequestType);
        int d;
        while ((d = b.ReadFieldHeader()) > 0) switch (d) {
            case 1 :
                if (a == null) {
                    GameMessageRequest typedObject = new GameMessageRequest();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // The value is decoded before the member lookup. For example, g = 5 matches
                // JoinRoomRequest and reaches a.RequestType through c, while g = 40 throws and
                // leaves the previous RequestType.
                int g = b.ReadInt32();
                switch (g) {
                    default :
                        b.ThrowEnumException(typeof(GameMessageRequestType), g);
                        break;
                        case (int)GameMessageRequestType.CreateUserRequest :
                            c = GameMessageRequestType.CreateUserRequest;
                        break;
                        case (int)GameMessageRequestType.AuthenticateUserRequest :
                            c = GameMessageRequestType.AuthenticateUserRequest;
                        break;
                        case (int)GameMessageRequestType.GuestEnterRequest :
                            c = GameMessageRequestType.GuestEnterRequest;
                        break;
                        case (int)GameMessageRequestType.CreateRoomRequest :
                            c = GameMessageRequestType.CreateRoomRequest;
                        break;
                        case (int)GameMessageRequestType.SearchRoomRequest :
                            c = GameMessageRequestType.SearchRoomRequest;
                        break;
                        case (int)GameMessageRequestType.JoinRoomRequest :
                            c = GameMessageRequestType.JoinRoomRequest;
                        break;
                        case (int)GameMessageRequestType.LeaveRoomRequest :
                            c = GameMessageRequestType.LeaveRoomRequest;
                        break;
                        case (int)GameMessageRequestType.BroadcastRoomRequest :
                            c = GameMessageRequestType.BroadcastRoomRequest;
                        break;
                        case (int)GameMessageRequestType.ReconnectRoomRequest :
                            c = GameMessageRequestType.ReconnectRoomRequest;
                        break;
                        case (int)GameMessageRequestType.DisconnectRequest :
                            c = GameMessageRequestType.DisconnectRequest;
                        break;
                        case (int)GameMessageRequestType.ReadyUpRequest :
                            c = GameMessageRequestType.ReadyUpRequest;
                        break;
                        case (int)GameMessageRequestType.StartRoomRequest :
                            c = GameMessageRequestType.StartRoomRequest;
                        break;
                        case (int)GameMessageRequestType.LogOutRequest :
                            c = GameMessageRequestType.LogOutRequest;
                        break;
                        case (int)GameMessageRequestType.BeginGamePhase1 :
                            c = GameMessageRequestType.BeginGamePhase1;
                        break;
                        case (int)GameMessageRequestType.BeginGamePhase2 :
                            c = GameMessageRequestType.BeginGamePhase2;
                        break;
                        case (int)GameMessageRequestType.AuthenticateUserFBRequest :
                            c = GameMessageRequestType.AuthenticateUserFBRequest;
                        break;
                        case (int)GameMessageRequestType.StatisticUpdate :
                            c = GameMessageRequestType.StatisticUpdate;
                        break;
                        case (int)GameMessageRequestType.ChangePositionRequest :
                            c = GameMessageRequestType.ChangePositionRequest;
                        break;
                        case (int)GameMessageRequestType.RefreshRoomRequest :
                            c = GameMessageRequestType.RefreshRoomRequest;
                        break;
                        case (int)GameMessageRequestType.AvatarChangeRequest :
                            c = GameMessageRequestType.AvatarChangeRequest;
                        break;
                        case (int)GameMessageRequestType.KickPlayerRequest :
                            c = GameMessageRequestType.KickPlayerRequest;
                        break;
                        case (int)GameMessageRequestType.PlayGovRequest :
                            c = GameMessageRequestType.PlayGovRequest;
                        break;
                        case (int)GameMessageRequestType.AddAIRequest :
                            c = GameMessageRequestType.AddAIRequest;
                        break;
                        case (int)GameMessageRequestType.RemAIRequest :
                            c = GameMessageRequestType.RemAIRequest;
                        break;
                }
                a.RequestType = c;
                break;
            case 2 :
                if (a == null) {
                    GameMessageRequest typedObject = new GameMessageRequest();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                byte[] e;
                if ((e = ProtoReader.AppendBytes(a.MsgObject, b)) != null) {
                    a.MsgObject = e;
                }
                break;
            case 3 :
                if (a == null) {
                    GameMessageRequest typedObject = new GameMessageRequest();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // ReadGuid consumes the nested Guid message that WriteGuid produced under field 3
                // and replaces SenderId outright.
                a.SenderId = BclHelpers.ReadGuid(b);
                break;
            case 4 :
                if (a == null) {
                    GameMessageRequest typedObject = new GameMessageRequest();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string f;
                // The reader's string is assigned only when it is non-null, so a missing value
                // keeps whatever CheckSum already held.
                if ((f = b.ReadString()) != null) {
                    a.CheckSum = f;
                }
                break;
            default :
                if (a == null) {
                    GameMessageRequest typedObject = new GameMessageRequest();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            GameMessageRequest typedObject = new GameMessageRequest();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }
    /// <summary>
    /// Writes the respond enum as field 1 with wire numbers 0 through 24 for its 25 members,
    /// starting with CreateUserRespond at 0. An undefined value throws through ThrowEnumException
    /// after the header has been written.
    /// </summary>
    private static void Write(GameMessageRespondType a, ProtoWriter b) {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
        switch (a) {
            default :
                ProtoWriter.ThrowEnumException(b, a);
                break;
                case GameMessageRespondType.CreateUserRespond :
                    ProtoWriter.WriteInt32(0, b);
                break;
                case GameMessageRespondType.AuthenticateUserRespond :
                    ProtoWriter.WriteInt32(1, b);
                break;
                case GameMessageRespondType.GuestEnterRespond :
                    ProtoWriter.WriteInt32(2, b);
                break;
                case GameMessageRespondType.CreateRoomRespond :
                    ProtoWriter.WriteInt32(3, b);
                break;
                case GameMessageRespondType.SearchRoomRespond :
                    ProtoWriter.WriteInt32(4, b);
                break;
                case GameMessageRespondType.JoinRoomRespond :
                    ProtoWriter.WriteInt32(5, b);
                break;
                case GameMessageRespondType.LeaveRoomRespond :
                    ProtoWriter.WriteInt32(6, b);
                break;
                case GameMessageRespondType.BroadcastRoomRespond :
                    ProtoWriter.WriteInt32(7, b);
                break;
                case GameMessageRespondType.BroadcastRoom :
                    ProtoWriter.WriteInt32(8, b);
                break;
                case GameMessageRespondType.ReconnectRoomRespond :
                    ProtoWriter.WriteInt32(9, b);
                break;
                case GameMessageRespondType.UpdateRoomInfo :
                    ProtoWriter.WriteInt32(10, b);
                break;
                case GameMessageRespondType.ReadyUpResponse :
                    ProtoWriter.WriteInt32(11, b);
                break;
                case GameMessageRespondType.StartRoomRespond :
                    ProtoWriter.WriteInt32(12, b);
                break;
                case GameMessageRespondType.LogOutRespond :
                    ProtoWriter.WriteInt32(13, b);
                break;
                case GameMessageRespondType.ReconnectInformation :
                    ProtoWriter.WriteInt32(14, b);
                break;
                case GameMessageRespondType.BeginGamePhase1 :
                    ProtoWriter.WriteInt32(15, b);
                break;
                case GameMessageRespondType.BeginGamePhase2 :
                    ProtoWriter.WriteInt32(16, b);
                break;
                case GameMessageRespondType.StatisticUpdate :
                    ProtoWriter.WriteInt32(17, b);
                break;
                case GameMessageRespondType.ChangePositionRespond :
                    ProtoWriter.WriteInt32(18, b);
                break;
                case GameMessageRespondType.RefreshRoomRespond :
                    ProtoWriter.WriteInt32(19, b);
                break;
                case GameMessageRespondType.AvatarChangedRespond :
                    ProtoWriter.WriteInt32(20, b);
                break;
                case GameMessageRespondType.KickPlayerRespond :
                    ProtoWriter.WriteInt32(21, b);
                break;
                case GameMessageRespondType.PlayGovRespond :
                    ProtoWriter.WriteInt32(22, b);
                break;
                case GameMessageRespondType.AddAIRespond :
                    ProtoWriter.WriteInt32(23, b);
                break;
                case GameMessageRespondType.RemAIRespond :
                    ProtoWriter.WriteInt32(24, b);
                break;
        }
    }
    /// <summary>
    /// Maps a bare varint back to a respond member by its numeric value. For example, 8 gives
    /// BroadcastRoom and 24 gives RemAIRespond. Anything else throws, and the passed value is
    /// ignored.
    /// </summary>
    private static GameMessageRespondType Read(GameMessageRespondType a, ProtoReader b) {
        GameMessageRespondType c = default(GameMessageRespondType);
        int d = b.ReadInt32();
        switch (d) {
            default :
                b.ThrowEnumException(typeof(GameMessageRespondType), d);
                break;
                case (int)GameMessageRespondType.CreateUserRespond :
                    c = GameMessageRespondType.CreateUserRespond;
                break;
                case (int)GameMessageRespondType.AuthenticateUserRespond :
                    c = GameMessageRespondType.AuthenticateUserRespond;
                break;
                case (int)GameMessageRespondType.GuestEnterRespond :
                    c = GameMessageRespondType.GuestEnterRespond;
                break;
                case (int)GameMessageRespondType.CreateRoomRespond :
                    c = GameMessageRespondType.CreateRoomRespond;
                break;
                case (int)GameMessageRespondType.SearchRoomRespond :
                    c = GameMessageRespondType.SearchRoomRespond;
                break;
                case (int)GameMessageRespondType.JoinRoomRespond :
                    c = GameMessageRespondType.JoinRoomRespond;
                break;
                case (int)GameMessageRespondType.LeaveRoomRespond :
                    c = GameMessageRespondType.LeaveRoomRespond;
                break;
                case (int)GameMessageRespondType.BroadcastRoomRespond :
                    c = GameMessageRespondType.BroadcastRoomRespond;
                break;
                case (int)GameMessageRespondType.BroadcastRoom :
                    c = GameMessageRespondType.BroadcastRoom;
                break;
                case (int)GameMessageRespondType.ReconnectRoomRespond :
                    c = GameMessageRespondType.ReconnectRoomRespond;
                break;
                case (int)GameMessageRespondType.UpdateRoomInfo :
                    c = GameMessageRespondType.UpdateRoomInfo;
                break;
                case (int)GameMessageRespondType.ReadyUpResponse :
                    c = GameMessageRespondType.ReadyUpResponse;
                break;
                case (int)GameMessageRespondType.StartRoomRespond :
                    c = GameMessageRespondType.StartRoomRespond;
                break;
                case (int)GameMessageRespondType.LogOutRespond :
                    c = GameMessageRespondType.LogOutRespond;
                break;
                case (int)GameMessageRespondType.ReconnectInformation :
                    c = GameMessageRespondType.ReconnectInformation;
                break;
                case (int)GameMessageRespondType.BeginGamePhase1 :
                    c = GameMessageRespondType.BeginGamePhase1;
                break;
                case (int)GameMessageRespondType.BeginGamePhase2 :
                    c = GameMessageRespondType.BeginGamePhase2;
                break;
                case (int)GameMessageRespondType.StatisticUpdate :
                    c = GameMessageRespondType.StatisticUpdate;
                break;
                case (int)GameMessageRespondType.ChangePositionRespond :
                    c = GameMessageRespondType.ChangePositionRespond;
                break;
                case (int)GameMessageRespondType.RefreshRoomRespond :
                    c = GameMessageRespondType.RefreshRoomRespond;
                break;
                case (int)GameMessageRespondType.AvatarChangedRespond :
                    c = GameMessageRespondType.AvatarChangedRespond;
                break;
                case (int)GameMessageRespondType.KickPlayerRespond :
                    c = GameMessageRespondType.KickPlayerRespond;
                break;
                case (int)GameMessageRespondType.PlayGovRespond :
                    c = GameMessageRespondType.PlayGovRespond;
                break;
                case (int)GameMessageRespondType.AddAIRespond :
                    c = GameMessageRespondType.AddAIRespond;
                break;
                case (int)GameMessageRespondType.RemAIRespond :
                    c = GameMessageRespondType.RemAIRespond;
                break;
        }
        return c;
    }
    /// <summary>
    /// Encodes a response as RespondType in field 1, IsSuccess in field 2, message in field 3,
    /// MsgObject in field 4 and CheckSum in field 5. Defaults are omitted, so a failed
    /// CreateUserRespond with no text, payload or checksum produces zero bytes.
    /// </summary>
    private static void Write(GameMessageRespond a, ProtoWriter b) {
        if (a.GetType() != typeof(GameMessageRespond)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(GameMessageRespond), a.GetType());
        }
        // As in the request writer, the first member is the one that is skipped. A receiver reads
        // CreateUserRespond only because its target already holds that value.
        if (a.RespondType != GameMessageRespondType.CreateUserRespond) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            switch (a.RespondType) {
                default :
                    ProtoWriter.ThrowEnumException(b, a.RespondType);
                    break;
                    case GameMessageRespondType.CreateUserRespond :
                        ProtoWriter.WriteInt32(0, b);
                    break;
                    case GameMessageRespondType.AuthenticateUserRespond :
                        ProtoWriter.WriteInt32(1, b);
                    break;
                    case GameMessageRespondType.GuestEnterRespond :
                        ProtoWriter.WriteInt32(2, b);
                    break;
                    case GameMessageRespondType.CreateRoomRespond :
                        ProtoWriter.WriteInt32(3, b);
                    break;
                    case GameMessageRespondType.SearchRoomRespond :
                        ProtoWriter.WriteInt32(4, b);
                    break;
                    case GameMessageRespondType.JoinRoomRespond :
                        ProtoWriter.WriteInt32(5, b);
                    break;
                    case GameMessageRespondType.LeaveRoomRespond :
                        ProtoWriter.WriteInt32(6, b);
                    break;
                    case GameMessageRespondType.BroadcastRoomRespond :
                        ProtoWriter.WriteInt32(7, b);
                    break;
                    case GameMessageRespondType.BroadcastRoom :
                        ProtoWriter.WriteInt32(8, b);
                    break;
                    case GameMessageRespondType.ReconnectRoomRespond :
                        ProtoWriter.WriteInt32(9, b);
                    break;
                    case GameMessageRespondType.UpdateRoomInfo :
                        ProtoWriter.WriteInt32(10, b);
                    break;
                    case GameMessageRespondType.ReadyUpResponse :
                        ProtoWriter.WriteInt32(11, b);
                    break;
                    case GameMessageRespondType.StartRoomRespond :
                        ProtoWriter.WriteInt32(12, b);
                    break;
                    case GameMessageRespondType.LogOutRespond :
                        ProtoWriter.WriteInt32(13, b);
                    break;
                    case GameMessageRespondType.ReconnectInformation :
                        ProtoWriter.WriteInt32(14, b);
                    break;
                    case GameMessageRespondType.BeginGamePhase1 :
                        ProtoWriter.WriteInt32(15, b);
                    break;
                    case GameMessageRespondType.BeginGamePhase2 :
                        ProtoWriter.WriteInt32(16, b);
                    break;
                    case GameMessageRespondType.StatisticUpdate :
                        ProtoWriter.WriteInt32(17, b);
                    break;
                    case GameMessageRespondType.ChangePositionRespond :
                        ProtoWriter.WriteInt32(18, b);
                    break;
                    case GameMessageRespondType.RefreshRoomRespond :
                        ProtoWriter.WriteInt32(19, b);
                    break;
                    case GameMessageRespondType.AvatarChangedRespond :
                        ProtoWriter.WriteInt32(20, b);
                    break;
                    case GameMessageRespondType.KickPlayerRespond :
                        ProtoWriter.WriteInt32(21, b);
                    break;
                    case GameMessageRespondType.PlayGovRespond :
                        ProtoWriter.WriteInt32(22, b);
                    break;
                    case GameMessageRespondType.AddAIRespond :
                        ProtoWriter.WriteInt32(23, b);
                    break;
                    case GameMessageRespondType.RemAIRespond :
                        ProtoWriter.WriteInt32(24, b);
                    break;
            }
        }
        // Only true is sent, as header 0x10 followed by byte 1. A false result writes nothing, so
        // merging into a target that was already true leaves it true.
        if (a.IsSuccess != (false)) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
            ProtoWriter.WriteBoolean(a.IsSuccess, b);
        }
        // The lowercase message member is a plain string field. Null is omitted, and an empty
        // string is sent with length 0.
        if (a.message != null) {
            ProtoWriter.WriteFieldHeader(3, WireType.String, b);
            ProtoWriter.WriteString(a.message, b);
        }
        if (a.MsgObject != null) {
            ProtoWriter.WriteFieldHeader(4, WireType.String, b);
            ProtoWriter.WriteBytes(a.MsgObject, b);
        }
        // CheckSum sits at field 5 here, not field 4 as in the request writer, so the two message
        // types cannot share a reader for this member.
        if (a.CheckSum != null) {
            ProtoWriter.WriteFieldHeader(5, WireType.String, b);
            ProtoWriter.WriteString(a.CheckSum, b);
        }
    }
    /// <summary>
    /// Reads response fields in any order, merging into a or creating one lazily. e, g, h and i are
    /// per-field temporaries. c carries the decoded RespondType, and an unknown field number is
    /// skipped.
    /// </summary>
    private static GameMessageRespond Read(GameMessageRespond a, ProtoReader b) {
        GameMessageRespondType c = default(GameMessageRespondType);
        int d;
        while ((d = b.ReadFieldHeader()) > 0) switch (d) {
            case 1 :
                if (a == null) {
                    GameMessageRespond typedObject = new GameMessageRespond();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // The number is matched against every respond member. For example, e = 12 selects
                // StartRoomRespond, while e = 30 throws before RespondType is touched.
                int e = b.ReadInt32();
                switch (e) {
                    default :
                        b.ThrowEnumException(typeof(GameMessageRespondType), e);
                        break;
                        case (int)GameMessageRespondType.CreateUserRespond :
                            c = GameMessageRespondType.CreateUserRespond;
                        break;
                        case (int)GameMessageRespondType.AuthenticateUserRespond :
                            c = GameMessageRespondType.AuthenticateUserRespond;
                        break;
                        case (int)GameMessageRespondType.GuestEnterRespond :
                            c = GameMessageRespondType.GuestEnterRespond;
                        break;
                        case (int)GameMessageRespondType.CreateRoomRespond :
                            c = GameMessageRespondType.CreateRoomRespond;
                        break;
                        case (int)GameMessageRespondType.SearchRoomRespond :
                            c = GameMessageRespondType.SearchRoomRespond;
                        break;
                        case (int)GameMessageRespondType.JoinRoomRespond :
                            c = GameMessageRespondType.JoinRoomRespond;
                        break;
                        case (int)GameMessageRespondType.LeaveRoomRespond :
                            c = GameMessageRespondType.LeaveRoomRespond;
                        break;
                        case (int)GameMessageRespondType.BroadcastRoomRespond :
                            c = GameMessageRespondType.BroadcastRoomRespond;
                        break;
                        case (int)GameMessageRespondType.BroadcastRoom :
                            c = GameMessageRespondType.BroadcastRoom;
                        break;
                        case (int)GameMessageRespondType.ReconnectRoomRespond :
                            c = GameMessageRespondType.ReconnectRoomRespond;
                        break;
                        case (int)GameMessageRespondType.UpdateRoomInfo :
                            c = GameMessageRespondType.UpdateRoomInfo;
                        break;
                        case (int)GameMessageRespondType.ReadyUpResponse :
                            c = GameMessageRespondType.ReadyUpResponse;
                        break;
                        case (int)GameMessageRespondType.StartRoomRespond :
                            c = GameMessageRespondType.StartRoomRespond;
                        break;
                        case (int)GameMessageRespondType.LogOutRespond :
                            c = GameMessageRespondType.LogOutRespond;
                        break;
                        case (int)GameMessageRespondType.ReconnectInformation :
                            c = GameMessageRespondType.ReconnectInformation;
                        break;
                        case (int)GameMessageRespondType.BeginGamePhase1 :
                            c = GameMessageRespondType.BeginGamePhase1;
                        break;
                        case (int)GameMessageRespondType.BeginGamePhase2 :
                            c = GameMessageRespondType.BeginGamePhase2;
                        break;
                        case (int)GameMessageRespondType.StatisticUpdate :
                            c = GameMessageRespondType.StatisticUpdate;
                        break;
                        case (int)GameMessageRespondType.ChangePositionRespond :
                            c = GameMessageRespondType.ChangePositionRespond;
                        break;
                        case (int)GameMessageRespondType.RefreshRoomRespond :
                            c = GameMessageRespondType.RefreshRoomRespond;
                        break;
                        case (int)GameMessageRespondType.AvatarChangedRespond :
                            c = GameMessageRespondType.AvatarChangedRespond;
                        break;
                        case (int)GameMessageRespondType.KickPlayerRespond :
                            c = GameMessageRespondType.KickPlayerRespond;
                        break;
                        case (int)GameMessageRespondType.PlayGovRespond :
                            c = GameMessageRespondType.PlayGovRespond;
                        break;
                        case (int)GameMessageRespondType.AddAIRespond :
                            c = GameMessageRespondType.AddAIRespond;
                        break;
                        case (int)GameMessageRespondType.RemAIRespond :
                            c = GameMessageRespondType.RemAIRespond;
                        break;
                }
                a.RespondType = c;
                break;
            case 2 :
                if (a == null) {
                    GameMessageRespond typedObject = new GameMessageRespond();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // ReadBoolean turns the varint into a bool and overwrites IsSuccess. Since the
                // writer sends only true, this case normally sets it to true.
                a.IsSuccess = b.ReadBoolean();
                break;
            case 3 :
                if (a == null) {
                    GameMessageRespond typedObject = new GameMessageRespond();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string g;
                if ((g = b.ReadString()) != null) {
                    a.message = g;
                }
                break;
            case 4 :
                if (a == null) {
                    GameMessageRespond typedObject = new GameMessageRespond();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                byte[] h;
                // The payload is appended to any bytes the target already had, as in the other
                // message readers. A response reused across reads therefore accumulates payloads.
                if ((h = ProtoReader.AppendBytes(a.MsgObject, b)) != null) {
                    a.MsgObject = h;
                }
                break;
            case 5 :
                if (a == null) {
                    GameMessageRespond typedObject = new GameMessageRespond();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string i;
                if ((i = b.ReadString()) != null) {
                    a.CheckSum = i;
                }
                break;
            default :
                if (a == null) {
                    GameMessageRespond typedObject = new GameMessageRespond();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            GameMessageRespond typedObject = new GameMessageRespond();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }
    /// <summary>
    /// Encodes player state as follows: three int totals in fields 1 to 3, the owned patches as
    /// repeated nested messages in field 4, three floats in fields 5 to 7, two counts in fields 8
    /// and 9, and two float lists in fields 10 and 11. Zero scalars and null lists are left out.
    /// Lists are written one element per field occurrence rather than packed.
    /// </summary>
    private static void Write(PlayerData a, ProtoWriter b) {
        if (a.GetType() != typeof(PlayerData)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(PlayerData), a.GetType());
        }
        if (a.walletCash != (0)) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.walletCash, b);
        }
        if (a.walletLoan != (0)) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.walletLoan, b);
        }
        if (a.assetValue != (0)) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetValue, b);
        }
        // Each PatchData gets its own field-4 header, and StartSubItem and EndSubItem write the
        // length prefix around its nested fields. A null list and an empty list both write
        // nothing, so the reader sees the same absent field for either.
        if (a.ownedPatch != null) {
            List<PatchData> collectionItem = a.ownedPatch;
            foreach(PatchData writeValue in collectionItem) {
                ProtoWriter.WriteFieldHeader(4, WireType.String, b);
                // The token returned here must go to the matching EndSubItem, with the nested
                // Write in between. Every nested item in this class pairs Start and End around one
                // Write in the same way.
                SubItemToken token = ProtoWriter.StartSubItem(writeValue, b);
                Write(writeValue, b);
                ProtoWriter.EndSubItem(token, b);
            }
        }
        // The comparison is a float equality, so 0.0 and -0.0 are both skipped while NaN is
        // written. A written value takes header 45, which is (5 << 3) | 5 for a fixed 32-bit
        // field, followed by four bytes.
        if (a.landscapeInfDataCarbonStock != (0)) {
            ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, b);
            ProtoWriter.WriteSingle(a.landscapeInfDataCarbonStock, b);
        }
        if (a.landscapeInfDataBiodifersity != (0)) {
            ProtoWriter.WriteFieldHeader(6, WireType.Fixed32, b);
            ProtoWriter.WriteSingle(a.landscapeInfDataBiodifersity, b);
        }
        if (a.landscapeInfDataFoodSecurity != (0)) {
            ProtoWriter.WriteFieldHeader(7, WireType.Fixed32, b);
            ProtoWriter.WriteSingle(a.landscapeInfDataFoodSecurity, b);
        }
        // The count is an ordinary zero-skipped varint under header 0x40. For example, 12 is sent
        // as 0x40 0x0C.
        if (a.landscapeInfDataCount != 0) {
            ProtoWriter.WriteFieldHeader(8, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.landscapeInfDataCount, b);
        }
        if (a.dataCount != 0) {
            ProtoWriter.WriteFieldHeader(9, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.dataCount, b);
        }
        // Each element gets its own header 85, which is (10 << 3) | 5, plus four bytes. A list of
        // three floats therefore costs 15 bytes. A null list writes nothing, and an empty one also
        // writes nothing.
        if (a.arrFood != null) {
            List<float> collectionItem = a.arrFood;
            foreach(float writeValue in collectionItem) {
                ProtoWriter.WriteFieldHeader(10, WireType.Fixed32, b);
                ProtoWriter.WriteSingle(writeValue, b);
            }
        }
        // The same unpacked layout is used under field 11, whose per-element header is (11 << 3) |
        // 5 = 93.
        if (a.arrBiodiff != null) {
            List<float> collectionItem = a.arrBiodiff;
            foreach(float writeValue in collectionItem) {
                ProtoWriter.WriteFieldHeader(11, WireType.Fixed32, b);
                ProtoWriter.WriteSingle(writeValue, b);
            }
        }
    }
    /// <summary>
    /// Reads player fields until the end of the current message, creating the target on the first
    /// field. Scalars are overwritten and lists are appended to. A field number outside 1 to 11 is
    /// skipped, so newer senders with extra members are tolerated.
    /// </summary>
    private static PlayerData Read(PlayerData a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.walletCash = b.ReadInt32();
                break;
            case 2 :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.walletLoan = b.ReadInt32();
                break;
            case 3 :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetValue = b.ReadInt32();
                break;
            case 4 :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // d keeps the original reference so the code can later tell whether a new list had
                // to be created. An existing list is appended to and never cleared, so patches
                // read now come after any the target already held.
                List<PatchData> d = a.ownedPatch, collectionItem = d;
                if (collectionItem == null) collectionItem = new List<PatchData>();
                {
                    // i remembers the field number so that TryReadFieldHeader(i) can keep
                    // consuming consecutive field-4 occurrences in one pass. A field 4 that
                    // appears again after other fields re-enters this case and appends to the same
                    // list.
                    int i = b.FieldNumber;
                    do {
                        SubItemToken token = ProtoReader.StartSubItem(b);
                        // Passing null forces a new PatchData for every element, so elements never
                        // merge into one another. Each one is bounded by its own sub-item token.
                        collectionItem.Add(Read((PatchData)null, b));
                        ProtoReader.EndSubItem(token, b);
                    } while (b.TryReadFieldHeader(i));
                }
                // The property is assigned only when the list was created here, that is, when d
                // was null. An existing list was filled in place and needs no assignment.
                if ((object)d != (object)collectionItem) a.ownedPatch = collectionItem;
                break;
            case 5 :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.landscapeInfDataCarbonStock = b.ReadSingle();
                break;
            case 6 :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.landscapeInfDataBiodifersity = b.ReadSingle();
                break;
            case 7 :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.landscapeInfDataFoodSecurity = b.ReadSingle();
                break;
            case 8 :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.landscapeInfDataCount = b.ReadInt32();
                break;
            case 9 :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.dataCount = b.ReadInt32();
                break;
            case 10 :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // Uses the same reference trick as the patch list: e remembers the original list,
                // and foodItems is that list or a new one.
                List<float> e = a.arrFood, foodItems = e;
                if (foodItems == null) foodItems = new List<float>();
                // Both encodings are accepted. Unpacked items arrive with the fixed 32-bit wire
                // type and are read one header at a time. A packed block arrives as one
                // length-delimited field and is read with HasSubValue until its length is used up.
                // For example, a packed block of length 8 yields two floats.
                if (b.WireType != WireType.String) {
                    int i = b.FieldNumber;
                    do foodItems.Add(b.ReadSingle()); while (b.TryReadFieldHeader(i));
                } else {
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    while (ProtoReader.HasSubValue(WireType.Fixed32, b)) foodItems.Add(b.ReadSingle());
                    ProtoReader.EndSubItem(token, b);
                }
                if ((object)e != (object)foodItems) a.arrFood = foodItems;
                break;
            case 11 :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // Field 11 is decoded exactly like field 10, including support for the packed
                // form, and the result is attached only if the list was created here.
                List<float> f = a.arrBiodiff, biodiffItems = f;
                if (biodiffItems == null) biodiffItems = new List<float>();
                if (b.WireType != WireType.String) {
                    int i = b.FieldNumber;
                    do biodiffItems.Add(b.ReadSingle()); while (b.TryReadFieldHeader(i));
                } else {
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    while (ProtoReader.HasSubValue(WireType.Fixed32, b)) biodiffItems.Add(b.ReadSingle());
                    ProtoReader.EndSubItem(token, b);
                }
                if ((object)f != (object)biodiffItems) a.arrBiodiff = biodiffItems;
                break;
            default :
                if (a == null) {
                    PlayerData typedObject = new PlayerData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            PlayerData typedObject = new PlayerData();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }
    /// <summary>
    /// Encodes one patch. Fields 1 to 12 are integer varints, fields 13 to 15 are fixed 32-bit
    /// floats, field 16 is a varint count, and fields 17 and 18 are bools. Each member is omitted
    /// at its zero or false default, so a default patch nested in a player costs only its field-4
    /// header and a length byte of 0.
    /// </summary>
    private static void Write(PatchData a, ProtoWriter b) {
        if (a.GetType() != typeof(PatchData)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(PatchData), a.GetType());
        }
        // Field 1 uses header 0x08. For example, patchType 3 is sent as 0x08 0x03. Negative values
        // are written as ten-byte varints under the int32 rule.
        if (a.patchType != (0)) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.patchType, b);
        }
        if (a.patchState != (0)) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.patchState, b);
        }
        if (a.assetType != (0)) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetType, b);
        }
        if (a.assetPatchType != (0)) {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetPatchType, b);
        }
        if (a.assetCost != (0)) {
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetCost, b);
        }
        if (a.assetInvestation != (0)) {
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetInvestation, b);
        }
        if (a.assetMortage != (0)) {
            ProtoWriter.WriteFieldHeader(7, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetMortage, b);
        }
        if (a.assetValue != (0)) {
            ProtoWriter.WriteFieldHeader(8, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetValue, b);
        }
        if (a.assetInvestationDuration != (0)) {
            ProtoWriter.WriteFieldHeader(9, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetInvestationDuration, b);
        }
        if (a.assetCurrentInvestationDuration != (0)) {
            ProtoWriter.WriteFieldHeader(10, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetCurrentInvestationDuration, b);
        }
        if (a.assetReinvestCount != (0)) {
            ProtoWriter.WriteFieldHeader(11, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetReinvestCount, b);
        }
        if (a.assetCooldownTurn != (0)) {
            ProtoWriter.WriteFieldHeader(12, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetCooldownTurn, b);
        }
        // The float fields start here. Field 13 uses header (13 << 3) | 5 = 109, and like the
        // player floats, a value of -0.0 compares equal to zero and is skipped.
        if (a.landscapeDataCarbonStock != (0)) {
            ProtoWriter.WriteFieldHeader(13, WireType.Fixed32, b);
            ProtoWriter.WriteSingle(a.landscapeDataCarbonStock, b);
        }
        if (a.landscapeDataBiodifersity != (0)) {
            ProtoWriter.WriteFieldHeader(14, WireType.Fixed32, b);
            ProtoWriter.WriteSingle(a.landscapeDataBiodifersity, b);
        }
        if (a.landscapeDataFoodSecurity != (0)) {
            ProtoWriter.WriteFieldHeader(15, WireType.Fixed32, b);
            ProtoWriter.WriteSingle(a.landscapeDataFoodSecurity, b);
        }
        // This is the first field whose header needs two varint bytes: (16 << 3) | 0 = 128,
        // encoded as 0x80 0x01. A count of 5 therefore costs three bytes.
        if (a.landscapeDataCount != 0) {
            ProtoWriter.WriteFieldHeader(16, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.landscapeDataCount, b);
        }
        // Bools are written only when true, as header 0x88 0x01 followed by 1.
        if (a.assetIsRent != (false)) {
            ProtoWriter.WriteFieldHeader(17, WireType.Variant, b);
            ProtoWriter.WriteBoolean(a.assetIsRent, b);
        }
        if (a.assetIsPayOnInvest != (false)) {
            ProtoWriter.WriteFieldHeader(18, WireType.Variant, b);
            ProtoWriter.WriteBoolean(a.assetIsPayOnInvest, b);
        }
    }
    /// <summary>
    /// Reads patch fields 1 to 18 into a, creating one if needed, and skips any other number.
    /// Repeated occurrences of a scalar simply overwrite it. An empty sub-item returns a patch with
    /// only its constructed values.
    /// </summary>
    private static PatchData Read(PatchData a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.patchType = b.ReadInt32();
                break;
            case 2 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.patchState = b.ReadInt32();
                break;
            case 3 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetType = b.ReadInt32();
                break;
            case 4 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetPatchType = b.ReadInt32();
                break;
            case 5 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetCost = b.ReadInt32();
                break;
            case 6 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetInvestation = b.ReadInt32();
                break;
            case 7 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetMortage = b.ReadInt32();
                break;
            case 8 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetValue = b.ReadInt32();
                break;
            case 9 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetInvestationDuration = b.ReadInt32();
                break;
            case 10 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetCurrentInvestationDuration = b.ReadInt32();
                break;
            case 11 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetReinvestCount = b.ReadInt32();
                break;
            case 12 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetCooldownTurn = b.ReadInt32();
                break;
            case 13 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // ReadSingle consumes exactly the four bytes of a fixed 32-bit field. A sender
                // using a different wire type for field 13 would not match this decoding.
                a.landscapeDataCarbonStock = b.ReadSingle();
                break;
            case 14 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.landscapeDataBiodifersity = b.ReadSingle();
                break;
            case 15 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.landscapeDataFoodSecurity = b.ReadSingle();
                break;
            case 16 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.landscapeDataCount = b.ReadInt32();
                break;
            case 17 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetIsRent = b.ReadBoolean();
                break;
            case 18 :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetIsPayOnInvest = b.ReadBoolean();
                break;
            default :
                if (a == null) {
                    PatchData typedObject = new PatchData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            PatchData typedObject = new PatchData();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }
    /// <summary>
    /// Encodes a policy as eight fields. assetType, banProbability, returnInvest, buyPrice and
    /// turnDuration are zero-skipped varints, and isBan, isAllAsset and goesToCommunity are written
    /// only when true. A policy with every member at its default writes nothing.
    /// </summary>
    private static void Write(PolicyData a, ProtoWriter b) {
        if (a.GetType() != typeof(PolicyData)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(PolicyData), a.GetType());
        }
        if (a.assetType != (0)) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.assetType, b);
        }
        if (a.isBan != (false)) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
            ProtoWriter.WriteBoolean(a.isBan, b);
        }
        // For example, banProbability 40 becomes header 0x18 then 0x28. Zero is omitted, so a
        // receiver merging into an older policy would keep the older probability.
        if (a.banProbability != (0)) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.banProbability, b);
        }
        if (a.returnInvest != (0)) {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.returnInvest, b);
        }
        if (a.isAllAsset != (false)) {
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, b);
            ProtoWriter.WriteBoolean(a.isAllAsset, b);
        }
        if (a.buyPrice != (0)) {
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.buyPrice, b);
        }
        if (a.goesToCommunity != (false)) {
            ProtoWriter.WriteFieldHeader(7, WireType.Variant, b);
            ProtoWriter.WriteBoolean(a.goesToCommunity, b);
        }
        if (a.turnDuration != (0)) {
            ProtoWriter.WriteFieldHeader(8, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.turnDuration, b);
        }
    }
    /// <summary>
    /// Reads policy fields by number into a or a lazily created instance, overwriting scalars and
    /// skipping unknown numbers. It is used both at the top level and for the nested policy inside
    /// Tuple&lt;int,PolicyData&gt;.
    /// </summary>
    private static PolicyData Read(PolicyData a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    PolicyData typedObject = new PolicyData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.assetType = b.ReadInt32();
                break;
            case 2 :
                if (a == null) {
                    PolicyData typedObject = new PolicyData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.isBan = b.ReadBoolean();
                break;
            case 3 :
                if (a == null) {
                    PolicyData typedObject = new PolicyData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.banProbability = b.ReadInt32();
                break;
            case 4 :
                if (a == null) {
                    PolicyData typedObject = new PolicyData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.returnInvest = b.ReadInt32();
                break;
            case 5 :
                if (a == null) {
                    PolicyData typedObject = new PolicyData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.isAllAsset = b.ReadBoolean();
                break;
            case 6 :
                if (a == null) {
                    PolicyData typedObject = new PolicyData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.buyPrice = b.ReadInt32();
                break;
            case 7 :
                if (a == null) {
                    PolicyData typedObject = new PolicyData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.goesToCommunity = b.ReadBoolean();
                break;
            case 8 :
                if (a == null) {
                    PolicyData typedObject = new PolicyData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.turnDuration = b.ReadInt32();
                break;
            default :
                if (a == null) {
                    PolicyData typedObject = new PolicyData();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            PolicyData typedObject = new PolicyData();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }
    /// <summary>
    /// Writes GovType as field 1 with none as 0, human as 1 and computer as 2. Any other value
    /// throws after the header is written.
    /// </summary>
    private static void Write(GovType a, ProtoWriter b) {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
        switch (a) {
            default :
                ProtoWriter.ThrowEnumException(b, a);
                break;
                case GovType.none :
                    ProtoWriter.WriteInt32(0, b);
                break;
                case GovType.human :
                    ProtoWriter.WriteInt32(1, b);
                break;
                case GovType.computer :
                    ProtoWriter.WriteInt32(2, b);
                break;
        }
    }
    /// <summary>
    /// Maps a bare varint to none, human or computer by numeric value. For example, 2 gives
    /// computer, and any other number throws. The argument a is unused.
    /// </summary>
    private static GovType Read(GovType a, ProtoReader b) {
        GovType c = default(GovType);
        int d = b.ReadInt32();
        switch (d) {
            default :
                b.ThrowEnumException(typeof(GovType), d);
                break;
                case (int)GovType.none :
                    c = GovType.none;
                break;
                case (int)GovType.human :
                    c = GovType.human;
                break;
                case (int)GovType.computer :
                    c = GovType.computer;
                break;
        }
        return c;
    }
    /// <summary>
    /// Writes GovGoal as field 1 with easy as 0, hard as 1 and custom as 2. An undefined value
    /// throws.
    /// </summary>
    private static void Write(GovGoal a, ProtoWriter b) {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
        switch (a) {
            default :
                ProtoWriter.ThrowEnumException(b, a);
                break;
                case GovGoal.easy :
                    ProtoWriter.WriteInt32(0, b);
                break;
                case GovGoal.hard :
                    ProtoWriter.WriteInt32(1, b);
                break;
                case GovGoal.custom :
                    ProtoWriter.WriteInt32(2, b);
                break;
        }
    }
    /// <summary>
    /// Decodes a bare varint into easy, hard or custom by numeric value and throws on anything
    /// else.
    /// </summary>
    private static GovGoal Read(GovGoal a, ProtoReader b) {
        GovGoal c = default(GovGoal);
        int d = b.ReadInt32();
        switch (d) {
            default :
                b.ThrowEnumException(typeof(GovGoal), d);
                break;
                case (int)GovGoal.easy :
                    c = GovGoal.easy;
                break;
                case (int)GovGoal.hard :
                    c = GovGoal.hard;
                break;
                case (int)GovGoal.custom :
                    c = GovGoal.custom;
                break;
        }
        return c;
    }
    /// <summary>
    /// Encodes a room as 17 fields, including nested User messages for Members, Creator and
    /// MembersDisconnected, and two unpacked bool lists. Most members are skipped at their
    /// defaults, but TimeCreation is written every time. Derived room classes are refused.
    /// </summary>
    private static void Write(Room a, ProtoWriter b) {
        if (a.GetType() != typeof(Room)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Room), a.GetType());
        }
        // The Guid goes out as a nested message under header 0x0A. An empty Id is omitted, so a
        // reader creating a new room keeps whatever Id the constructor gives it.
        if (a.Id != (System.Guid.Empty)) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, b);
            BclHelpers.WriteGuid(a.Id, b);
        }
        if (a.Name != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, b);
            ProtoWriter.WriteString(a.Name, b);
        }
        // Each member is written as a separate field-3 sub-message through the User writer.
        // Disconnected members use field 8 with the same layout, so the two lists stay distinct on
        // the wire.
        if (a.Members != null) {
            List<User> collectionItem = a.Members;
            foreach(User writeValue in collectionItem) {
                ProtoWriter.WriteFieldHeader(3, WireType.String, b);
                SubItemToken token = ProtoWriter.StartSubItem(writeValue, b);
                Write(writeValue, b);
                ProtoWriter.EndSubItem(token, b);
            }
        }
        // Bools are written unpacked. For example, [true, false, true] becomes 0x20 0x01 0x20 0x00
        // 0x20 0x01. A packed sender would instead send 0x22 0x03 0x01 0x00 0x01, which the reader
        // also accepts.
        if (a.Status != null) {
            List<bool> collectionItem = a.Status;
            foreach(bool writeValue in collectionItem) {
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, b);
                ProtoWriter.WriteBoolean(writeValue, b);
            }
        }
        // The creator is nested once as field 5. A null creator is omitted rather than written as
        // an empty message.
        if (a.Creator != null) {
            ProtoWriter.WriteFieldHeader(5, WireType.String, b);
            SubItemToken token = ProtoWriter.StartSubItem(a.Creator, b);
            Write(a.Creator, b);
            ProtoWriter.EndSubItem(token, b);
        }
        // There is no default check, so every serialized room carries field 6 even when
        // TimeCreation is the minimum DateTime. BclHelpers.WriteDateTime encodes it as a nested
        // message, hence the length-delimited header.
        ProtoWriter.WriteFieldHeader(6, WireType.String, b);
        BclHelpers.WriteDateTime(a.TimeCreation, b);
        if (a.IsOpen != (false)) {
            ProtoWriter.WriteFieldHeader(7, WireType.Variant, b);
            ProtoWriter.WriteBoolean(a.IsOpen, b);
        }
        if (a.MembersDisconnected != null) {
            List<User> collectionItem = a.MembersDisconnected;
            foreach(User writeValue in collectionItem) {
                ProtoWriter.WriteFieldHeader(8, WireType.String, b);
                SubItemToken token = ProtoWriter.StartSubItem(writeValue, b);
                Write(writeValue, b);
                ProtoWriter.EndSubItem(token, b);
            }
        }
        // maxPlayer is written and read as a single-byte varint value. For example, 4 becomes 0x48
        // 0x04.
        if (a.maxPlayer != 0) {
            ProtoWriter.WriteFieldHeader(9, WireType.Variant, b);
            ProtoWriter.WriteByte(a.maxPlayer, b);
        }
        if (a.gameTurnDuration != 0) {
            ProtoWriter.WriteFieldHeader(10, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.gameTurnDuration, b);
        }
        if (a.map != 0) {
            ProtoWriter.WriteFieldHeader(11, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.map, b);
        }
        // A none government is omitted. Any other value goes through the same 0-to-2 table as the
        // standalone GovType writer, under field 12.
        if (a.govtype != GovType.none) {
            ProtoWriter.WriteFieldHeader(12, WireType.Variant, b);
            switch (a.govtype) {
                default :
                    ProtoWriter.ThrowEnumException(b, a.govtype);
                    break;
                    case GovType.none :
                        ProtoWriter.WriteInt32(0, b);
                    break;
                    case GovType.human :
                        ProtoWriter.WriteInt32(1, b);
                    break;
                    case GovType.computer :
                        ProtoWriter.WriteInt32(2, b);
                    break;
            }
        }
        // The easy goal is omitted because it is the 0 entry. Hard and custom are written as 1 and
        // 2 under field 13.
        if (a.govgoal != GovGoal.easy) {
            ProtoWriter.WriteFieldHeader(13, WireType.Variant, b);
            switch (a.govgoal) {
                default :
                    ProtoWriter.ThrowEnumException(b, a.govgoal);
                    break;
                    case GovGoal.easy :
                        ProtoWriter.WriteInt32(0, b);
                    break;
                    case GovGoal.hard :
                        ProtoWriter.WriteInt32(1, b);
                    break;
                    case GovGoal.custom :
                        ProtoWriter.WriteInt32(2, b);
                    break;
            }
        }
        if (a.seed != (0)) {
            ProtoWriter.WriteFieldHeader(14, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.seed, b);
        }
        if (a.gameTurn != (0)) {
            ProtoWriter.WriteFieldHeader(15, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.gameTurn, b);
        }
        // Field 16 needs the two-byte header 0x80 0x01, so each bool here costs three bytes and a
        // list of four bools costs twelve.
        if (a.humanConfig != null) {
            List<bool> collectionItem = a.humanConfig;
            foreach(bool writeValue in collectionItem) {
                ProtoWriter.WriteFieldHeader(16, WireType.Variant, b);
                ProtoWriter.WriteBoolean(writeValue, b);
            }
        }
        if (a.hasPassword != (false)) {
            ProtoWriter.WriteFieldHeader(17, WireType.Variant, b);
            ProtoWriter.WriteBoolean(a.hasPassword, b);
        }
    }
    /// <summary>
    /// Reads room fields into a or a lazily created room, appending to any lists it already has and
    /// merging the nested Creator. p and q hold the last decoded government type and goal. Unknown
    /// numbers are skipped.
    /// </summary>
    private static Room Read(Room a, ProtoReader b) {
        GovType p = default(GovType);
        GovGoal q = default(GovGoal);
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.Id = BclHelpers.ReadGuid(b);
                break;
            case 2 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string d;
                if ((d = b.ReadString()) != null) {
                    a.Name = d;
                }
                break;
            case 3 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // Incoming members are appended after any already in a.Members, which means
                // repeated reads into the same room instance duplicate members.
                List<User> e = a.Members, memberItems = e;
                if (memberItems == null) memberItems = new List<User>();
                {
                    int i = b.FieldNumber;
                    do {
                        SubItemToken token = ProtoReader.StartSubItem(b);
                        // Each element is read into a fresh User through the User reader, bounded
                        // by its own sub-item token.
                        memberItems.Add(Read((User)null, b));
                        ProtoReader.EndSubItem(token, b);
                    } while (b.TryReadFieldHeader(i));
                }
                if ((object)e != (object)memberItems) a.Members = memberItems;
                break;
            case 4 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                List<bool> f = a.Status, statusItems = f;
                if (statusItems == null) statusItems = new List<bool>();
                // As with the float lists, unpacked bools arrive as varint fields and are consumed
                // one header at a time, while the packed form is a single length-delimited block
                // read until HasSubValue reports none left.
                if (b.WireType != WireType.String) {
                    int i = b.FieldNumber;
                    do statusItems.Add(b.ReadBoolean()); while (b.TryReadFieldHeader(i));
                } else {
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    while (ProtoReader.HasSubValue(WireType.Variant, b)) statusItems.Add(b.ReadBoolean());
                    ProtoReader.EndSubItem(token, b);
                }
                if ((object)f != (object)statusItems) a.Status = statusItems;
                break;
            case 5 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                User g;
                {
                    // The existing Creator is passed in, so incoming fields are merged into that
                    // same User object. A room with no creator gets a new one from the User
                    // reader.
                    User subItem = a.Creator;
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    g = Read(subItem, b);
                    ProtoReader.EndSubItem(token, b);
                }
                // The User reader returns a non-null instance in every path, so this assignment
                // happens whenever field 5 is present.
                if (g != null) a.Creator = g;
                break;
            case 6 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // ReadDateTime consumes the nested date message written under field 6 and
                // overwrites TimeCreation.
                a.TimeCreation = BclHelpers.ReadDateTime(b);
                break;
            case 7 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.IsOpen = b.ReadBoolean();
                break;
            case 8 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                List<User> h = a.MembersDisconnected, disconnectedItems = h;
                if (disconnectedItems == null) disconnectedItems = new List<User>();
                {
                    int i = b.FieldNumber;
                    do {
                        SubItemToken token = ProtoReader.StartSubItem(b);
                        disconnectedItems.Add(Read((User)null, b));
                        ProtoReader.EndSubItem(token, b);
                    } while (b.TryReadFieldHeader(i));
                }
                if ((object)h != (object)disconnectedItems) a.MembersDisconnected = disconnectedItems;
                break;
            case 9 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.maxPlayer = b.ReadByte();
                break;
            case 10 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.gameTurnDuration = b.ReadInt32();
                break;
            case 11 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.map = b.ReadInt32();
                break;
            case 12 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // The number is matched against the three GovType members. For example, j = 1 sets
                // p to human, which is then stored in a.govtype, while j = 5 throws.
                int j = b.ReadInt32();
                switch (j) {
                    default :
                        b.ThrowEnumException(typeof(GovType), j);
                        break;
                        case (int)GovType.none :
                            p = GovType.none;
                        break;
                        case (int)GovType.human :
                            p = GovType.human;
                        break;
                        case (int)GovType.computer :
                            p = GovType.computer;
                        break;
                }
                a.govtype = p;
                break;
            case 13 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // Same pattern for the goal: k is matched against easy, hard and custom, and the
                // result reaches a.govgoal only on a match.
                int k = b.ReadInt32();
                switch (k) {
                    default :
                        b.ThrowEnumException(typeof(GovGoal), k);
                        break;
                        case (int)GovGoal.easy :
                            q = GovGoal.easy;
                        break;
                        case (int)GovGoal.hard :
                            q = GovGoal.hard;
                        break;
                        case (int)GovGoal.custom :
                            q = GovGoal.custom;
                        break;
                }
                a.govgoal = q;
                break;
            case 14 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.seed = b.ReadInt32();
                break;
            case 15 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.gameTurn = b.ReadInt32();
                break;
            case 16 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // humanConfig uses the dual packed or unpacked path. Here i is 16, so
                // TryReadFieldHeader only continues while the next header is again field 16.
                List<bool> m = a.humanConfig, humanItems = m;
                if (humanItems == null) humanItems = new List<bool>();
                if (b.WireType != WireType.String) {
                    int i = b.FieldNumber;
                    do humanItems.Add(b.ReadBoolean()); while (b.TryReadFieldHeader(i));
                } else {
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    while (ProtoReader.HasSubValue(WireType.Variant, b)) humanItems.Add(b.ReadBoolean());
                    ProtoReader.EndSubItem(token, b);
                }
                if ((object)m != (object)humanItems) a.humanConfig = humanItems;
                break;
            case 17 :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.hasPassword = b.ReadBoolean();
                break;
            default :
                if (a == null) {
                    Room typedObject = new Room();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Room typedObject = new Room();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }
    /// <summary>
    /// Writes the pair First as field 1 and Second as field 2, each as a zero-skipped varint. For
    /// example, (3, 4) becomes 0x08 0x03 0x10 0x04, and (0, 0) becomes zero bytes. Read assigns
    /// First and Second directly, so this Tuple type exposes settable members.
    /// </summary>
    private static void Write(Tuple<int,int> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<int,int>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<int,int>), a.GetType());
        }
        if (a.First != (0)) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.First, b);
        }
        if (a.Second != (0)) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.Second, b);
        }
    }
    /// <summary>
    /// Reads up to two varint fields into a or a new pair. A missing field keeps the pair's current
    /// value, so a new (0, 0) pair stays at zero for any field that was absent.
    /// </summary>
    private static Tuple<int,int> Read(Tuple<int,int> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<int,int> typedObject = new Tuple<int,int>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.First = b.ReadInt32();
                break;
            case 2 :
                if (a == null) {
                    Tuple<int,int> typedObject = new Tuple<int,int>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.Second = b.ReadInt32();
                break;
            default :
                if (a == null) {
                    Tuple<int,int> typedObject = new Tuple<int,int>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<int,int> typedObject = new Tuple<int,int>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// First is a varint in field 1, and Second is a float in field 2 with header (2 &lt;&lt; 3) |
    /// 5 = 21 followed by four bytes. Both are skipped when zero.
    /// </summary>
    private static void Write(Tuple<int,float> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<int,float>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<int,float>), a.GetType());
        }
        if (a.First != (0)) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.First, b);
        }
        if (a.Second != (0)) {
            ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, b);
            ProtoWriter.WriteSingle(a.Second, b);
        }
    }
    /// <summary>
    /// Reads the int and float halves, accepting them in either order. A repeated occurrence
    /// overwrites the earlier value, and other numbers are skipped.
    /// </summary>
    private static Tuple<int,float> Read(Tuple<int,float> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<int,float> typedObject = new Tuple<int,float>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.First = b.ReadInt32();
                break;
            case 2 :
                if (a == null) {
                    Tuple<int,float> typedObject = new Tuple<int,float>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.Second = b.ReadSingle();
                break;
            default :
                if (a == null) {
                    Tuple<int,float> typedObject = new Tuple<int,float>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<int,float> typedObject = new Tuple<int,float>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// Both halves are UTF-8 strings. Null halves are omitted, while an empty string is written
    /// with length 0, so the reader can tell empty from absent only by whether the field appears.
    /// </summary>
    private static void Write(Tuple<string,string> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<string,string>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<string,string>), a.GetType());
        }
        if (a.First != null) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, b);
            ProtoWriter.WriteString(a.First, b);
        }
        if (a.Second != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, b);
            ProtoWriter.WriteString(a.Second, b);
        }
    }
    /// <summary>
    /// Strings are assigned only when the reader returns non-null, and each half is independent. A
    /// stream with only field 2 leaves First as it was.
    /// </summary>
    private static Tuple<string,string> Read(Tuple<string,string> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<string,string> typedObject = new Tuple<string,string>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string f;
                if ((f = b.ReadString()) != null) {
                    a.First = f;
                }
                break;
            case 2 :
                if (a == null) {
                    Tuple<string,string> typedObject = new Tuple<string,string>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string g;
                if ((g = b.ReadString()) != null) {
                    a.Second = g;
                }
                break;
            default :
                if (a == null) {
                    Tuple<string,string> typedObject = new Tuple<string,string>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<string,string> typedObject = new Tuple<string,string>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// First is a nested User message in field 1, and Second is a string in field 2. A null user is
    /// omitted, so a reader creating a new pair leaves First unset.
    /// </summary>
    private static void Write(Tuple<User,string> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<User,string>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<User,string>), a.GetType());
        }
        if (a.First != null) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, b);
            SubItemToken token = ProtoWriter.StartSubItem(a.First, b);
            Write(a.First, b);
            ProtoWriter.EndSubItem(token, b);
        }
        if (a.Second != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, b);
            ProtoWriter.WriteString(a.Second, b);
        }
    }
    /// <summary>
    /// The nested user is merged into any existing First and is then reassigned. The reader returns
    /// a non-null User in every path, so the null check never blocks the assignment.
    /// </summary>
    private static Tuple<User,string> Read(Tuple<User,string> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<User,string> typedObject = new Tuple<User,string>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                User h;
                {
                    User subItem = a.First;
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    h = Read(subItem, b);
                    ProtoReader.EndSubItem(token, b);
                }
                if (h != null) a.First = h;
                break;
            case 2 :
                if (a == null) {
                    Tuple<User,string> typedObject = new Tuple<User,string>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string g;
                if ((g = b.ReadString()) != null) {
                    a.Second = g;
                }
                break;
            default :
                if (a == null) {
                    Tuple<User,string> typedObject = new Tuple<User,string>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<User,string> typedObject = new Tuple<User,string>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// First is a nested Room, written with all of Room's rules including the always-present
    /// creation time. Second is an optional string.
    /// </summary>
    private static void Write(Tuple<Room,string> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<Room,string>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<Room,string>), a.GetType());
        }
        if (a.First != null) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, b);
            SubItemToken token = ProtoWriter.StartSubItem(a.First, b);
            Write(a.First, b);
            ProtoWriter.EndSubItem(token, b);
        }
        if (a.Second != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, b);
            ProtoWriter.WriteString(a.Second, b);
        }
    }
    /// <summary>
    /// A field-1 occurrence feeds the existing First room into the Room reader, so its lists are
    /// appended to rather than replaced.
    /// </summary>
    private static Tuple<Room,string> Read(Tuple<Room,string> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<Room,string> typedObject = new Tuple<Room,string>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                Room h;
                {
                    Room subItem = a.First;
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    h = Read(subItem, b);
                    ProtoReader.EndSubItem(token, b);
                }
                if (h != null) a.First = h;
                break;
            case 2 :
                if (a == null) {
                    Tuple<Room,string> typedObject = new Tuple<Room,string>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string g;
                if ((g = b.ReadString()) != null) {
                    a.Second = g;
                }
                break;
            default :
                if (a == null) {
                    Tuple<Room,string> typedObject = new Tuple<Room,string>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<Room,string> typedObject = new Tuple<Room,string>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// Pairs a nested Room in field 1 with a zero-skipped int in field 2. For example, Second = 2
    /// adds 0x10 0x02 after the room block.
    /// </summary>
    private static void Write(Tuple<Room,int> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<Room,int>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<Room,int>), a.GetType());
        }
        if (a.First != null) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, b);
            SubItemToken token = ProtoWriter.StartSubItem(a.First, b);
            Write(a.First, b);
            ProtoWriter.EndSubItem(token, b);
        }
        if (a.Second != (0)) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.Second, b);
        }
    }
    /// <summary>
    /// Reads the room and the int in either order. The room is merged into any existing First, and
    /// the int simply overwrites Second.
    /// </summary>
    private static Tuple<Room,int> Read(Tuple<Room,int> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<Room,int> typedObject = new Tuple<Room,int>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                Room h;
                {
                    Room subItem = a.First;
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    h = Read(subItem, b);
                    ProtoReader.EndSubItem(token, b);
                }
                if (h != null) a.First = h;
                break;
            case 2 :
                if (a == null) {
                    Tuple<Room,int> typedObject = new Tuple<Room,int>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.Second = b.ReadInt32();
                break;
            default :
                if (a == null) {
                    Tuple<Room,int> typedObject = new Tuple<Room,int>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<Room,int> typedObject = new Tuple<Room,int>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// Nests two levels deep: a User in field 1 and a Tuple&lt;int,int&gt; in field 2. For example,
    /// a Second of (3, 4) is written as header 0x12, length 4, then 0x08 0x03 0x10 0x04.
    /// </summary>
    private static void Write(Tuple<User,Tuple<int,int>> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<User,Tuple<int,int>>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<User,Tuple<int,int>>), a.GetType());
        }
        if (a.First != null) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, b);
            SubItemToken token = ProtoWriter.StartSubItem(a.First, b);
            Write(a.First, b);
            ProtoWriter.EndSubItem(token, b);
        }
        if (a.Second != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, b);
            SubItemToken token = ProtoWriter.StartSubItem(a.Second, b);
            Write(a.Second, b);
            ProtoWriter.EndSubItem(token, b);
        }
    }
    /// <summary>
    /// Each half is read inside its own sub-item, so the inner pair reader stops at the inner
    /// length and control returns here for the next outer field.
    /// </summary>
    private static Tuple<User,Tuple<int,int>> Read(Tuple<User,Tuple<int,int>> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<User,Tuple<int,int>> typedObject = new Tuple<User,Tuple<int,int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                User h;
                {
                    User subItem = a.First;
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    h = Read(subItem, b);
                    ProtoReader.EndSubItem(token, b);
                }
                if (h != null) a.First = h;
                break;
            case 2 :
                if (a == null) {
                    Tuple<User,Tuple<int,int>> typedObject = new Tuple<User,Tuple<int,int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                Tuple<int,int> g;
                {
                    // The existing inner pair is reused when present, so a missing inner field
                    // keeps its old number instead of resetting to zero.
                    Tuple<int,int> subItem = a.Second;
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    g = Read(subItem, b);
                    ProtoReader.EndSubItem(token, b);
                }
                if (g != null) a.Second = g;
                break;
            default :
                if (a == null) {
                    Tuple<User,Tuple<int,int>> typedObject = new Tuple<User,Tuple<int,int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<User,Tuple<int,int>> typedObject = new Tuple<User,Tuple<int,int>>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// Three levels of nesting: a User in field 1, and in field 2 a Tuple&lt;Room,int&gt; that
    /// itself wraps a Room. Each level gets its own length prefix from StartSubItem and EndSubItem.
    /// </summary>
    private static void Write(Tuple<User,Tuple<Room,int>> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<User,Tuple<Room,int>>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<User,Tuple<Room,int>>), a.GetType());
        }
        if (a.First != null) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, b);
            SubItemToken token = ProtoWriter.StartSubItem(a.First, b);
            Write(a.First, b);
            ProtoWriter.EndSubItem(token, b);
        }
        if (a.Second != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, b);
            SubItemToken token = ProtoWriter.StartSubItem(a.Second, b);
            Write(a.Second, b);
            ProtoWriter.EndSubItem(token, b);
        }
    }
    /// <summary>
    /// Mirrors the writer. The user and the inner pair are each merged into the existing halves,
    /// and the inner pair's room is in turn merged by the Room reader.
    /// </summary>
    private static Tuple<User,Tuple<Room,int>> Read(Tuple<User,Tuple<Room,int>> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<User,Tuple<Room,int>> typedObject = new Tuple<User,Tuple<Room,int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                User h;
                {
                    User subItem = a.First;
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    h = Read(subItem, b);
                    ProtoReader.EndSubItem(token, b);
                }
                if (h != null) a.First = h;
                break;
            case 2 :
                if (a == null) {
                    Tuple<User,Tuple<Room,int>> typedObject = new Tuple<User,Tuple<Room,int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                Tuple<Room,int> g;
                {
                    Tuple<Room,int> subItem = a.Second;
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    g = Read(subItem, b);
                    ProtoReader.EndSubItem(token, b);
                }
                if (g != null) a.Second = g;
                break;
            default :
                if (a == null) {
                    Tuple<User,Tuple<Room,int>> typedObject = new Tuple<User,Tuple<Room,int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<User,Tuple<Room,int>> typedObject = new Tuple<User,Tuple<Room,int>>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// The int list in field 1 is written unpacked. For example, [5, 7] becomes 0x08 0x05 0x08
    /// 0x07. A null or empty list writes nothing. The Room in field 2 is nested as a sub-message.
    /// </summary>
    private static void Write(Tuple<List<int>,Room> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<List<int>,Room>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<List<int>,Room>), a.GetType());
        }
        if (a.First != null) {
            List<int> collectionItem = a.First;
            foreach(int writeValue in collectionItem) {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
                ProtoWriter.WriteInt32(writeValue, b);
            }
        }
        if (a.Second != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, b);
            SubItemToken token = ProtoWriter.StartSubItem(a.Second, b);
            Write(a.Second, b);
            ProtoWriter.EndSubItem(token, b);
        }
    }
    private static Tuple<List<int>,Room> Read(Tuple<List<int>,Room> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<List<int>,Room> typedObject = new Tuple<List<int>,Room>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                List<int> d = a.First, collectionItem = d;
                if (collectionItem == null) collectionItem = new List<int>();
                // A packed form of the same list, 0x0A 0x02 0x05 0x07, is read through the
                // sub-item branch and yields the same [5, 7]. New values are appended after any
                // existing elements.
                if (b.WireType != WireType.String) {
                    int i = b.FieldNumber;
                    do collectionItem.Add(b.ReadInt32()); while (b.TryReadFieldHeader(i));
                } else {
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    while (ProtoReader.HasSubValue(WireType.Variant, b)) collectionItem.Add(b.ReadInt32());
                    ProtoReader.EndSubItem(token, b);
                }
                if ((object)d != (object)collectionItem) a.First = collectionItem;
                break;
            case 2 :
                if (a == null) {
                    Tuple<List<int>,Room> typedObject = new Tuple<List<int>,Room>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                Room h;
                {
                    Room subItem = a.Second;
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    h = Read(subItem, b);
                    ProtoReader.EndSubItem(token, b);
                }
                if (h != null) a.Second = h;
                break;
            default :
                if (a == null) {
                    Tuple<List<int>,Room> typedObject = new Tuple<List<int>,Room>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<List<int>,Room> typedObject = new Tuple<List<int>,Room>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// First is a list of int-float pairs, each nested as its own field-1 sub-message. Second is an
    /// unpacked int list in field 2.
    /// </summary>
    private static void Write(Tuple<List<Tuple<int,float>>,List<int>> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<List<Tuple<int,float>>,List<int>>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<List<Tuple<int,float>>,List<int>>), a.GetType());
        }
        if (a.First != null) {
            List<Tuple<int,float>> collectionItem = a.First;
            foreach(Tuple<int,float> writeValue in collectionItem) {
                ProtoWriter.WriteFieldHeader(1, WireType.String, b);
                SubItemToken token = ProtoWriter.StartSubItem(writeValue, b);
                Write(writeValue, b);
                ProtoWriter.EndSubItem(token, b);
            }
        }
        if (a.Second != null) {
            List<int> collectionItem = a.Second;
            foreach(int writeValue in collectionItem) {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
                ProtoWriter.WriteInt32(writeValue, b);
            }
        }
    }
    private static Tuple<List<Tuple<int,float>>,List<int>> Read(Tuple<List<Tuple<int,float>>,List<int>> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<List<Tuple<int,float>>,List<int>> typedObject = new Tuple<List<Tuple<int,float>>,List<int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                List<Tuple<int,float>> d = a.First, collectionItem = d;
                if (collectionItem == null) collectionItem = new List<Tuple<int,float>>();
                {
                    int i = b.FieldNumber;
                    do {
                        SubItemToken token = ProtoReader.StartSubItem(b);
                        // Every element is a fresh pair read inside its own length bound. An
                        // element whose float was zero comes back as a pair with Second at its
                        // constructed value.
                        collectionItem.Add(Read((Tuple<int,float>)null, b));
                        ProtoReader.EndSubItem(token, b);
                    } while (b.TryReadFieldHeader(i));
                }
                if ((object)d != (object)collectionItem) a.First = collectionItem;
                break;
            case 2 :
                if (a == null) {
                    Tuple<List<Tuple<int,float>>,List<int>> typedObject = new Tuple<List<Tuple<int,float>>,List<int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // The int list follows the same dual-encoding path as in the other readers, and
                // the result is attached only if the list was newly created.
                List<int> f = a.Second, intItems = f;
                if (intItems == null) intItems = new List<int>();
                if (b.WireType != WireType.String) {
                    int i = b.FieldNumber;
                    do intItems.Add(b.ReadInt32()); while (b.TryReadFieldHeader(i));
                } else {
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    while (ProtoReader.HasSubValue(WireType.Variant, b)) intItems.Add(b.ReadInt32());
                    ProtoReader.EndSubItem(token, b);
                }
                if ((object)f != (object)intItems) a.Second = intItems;
                break;
            default :
                if (a == null) {
                    Tuple<List<Tuple<int,float>>,List<int>> typedObject = new Tuple<List<Tuple<int,float>>,List<int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<List<Tuple<int,float>>,List<int>> typedObject = new Tuple<List<Tuple<int,float>>,List<int>>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// A zero-skipped int in field 1 followed by a nested PolicyData in field 2. A policy with only
    /// default members still writes header 0x12 and a length of 0.
    /// </summary>
    private static void Write(Tuple<int,PolicyData> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<int,PolicyData>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<int,PolicyData>), a.GetType());
        }
        if (a.First != (0)) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.First, b);
        }
        if (a.Second != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, b);
            SubItemToken token = ProtoWriter.StartSubItem(a.Second, b);
            Write(a.Second, b);
            ProtoWriter.EndSubItem(token, b);
        }
    }
    /// <summary>
    /// The policy is merged into any existing Second through the PolicyData reader, which returns
    /// non-null on every path.
    /// </summary>
    private static Tuple<int,PolicyData> Read(Tuple<int,PolicyData> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<int,PolicyData> typedObject = new Tuple<int,PolicyData>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.First = b.ReadInt32();
                break;
            case 2 :
                if (a == null) {
                    Tuple<int,PolicyData> typedObject = new Tuple<int,PolicyData>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                PolicyData h;
                {
                    PolicyData subItem = a.Second;
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    h = Read(subItem, b);
                    ProtoReader.EndSubItem(token, b);
                }
                if (h != null) a.Second = h;
                break;
            default :
                if (a == null) {
                    Tuple<int,PolicyData> typedObject = new Tuple<int,PolicyData>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<int,PolicyData> typedObject = new Tuple<int,PolicyData>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// An int in field 1 and an unpacked int list in field 2. For example, (1, [9]) becomes 0x08
    /// 0x01 0x10 0x09.
    /// </summary>
    private static void Write(Tuple<int,List<int>> a, ProtoWriter b) {
        if (a.GetType() != typeof(Tuple<int,List<int>>)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(Tuple<int,List<int>>), a.GetType());
        }
        if (a.First != (0)) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.First, b);
        }
        if (a.Second != null) {
            List<int> collectionItem = a.Second;
            foreach(int writeValue in collectionItem) {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
                ProtoWriter.WriteInt32(writeValue, b);
            }
        }
    }
    /// <summary>
    /// Reads the key and appends list values, in packed or unpacked form, to any list the pair
    /// already holds. A key that is absent from the input keeps its previous value.
    /// </summary>
    private static Tuple<int,List<int>> Read(Tuple<int,List<int>> a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    Tuple<int,List<int>> typedObject = new Tuple<int,List<int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.First = b.ReadInt32();
                break;
            case 2 :
                if (a == null) {
                    Tuple<int,List<int>> typedObject = new Tuple<int,List<int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                List<int> d = a.Second, collectionItem = d;
                if (collectionItem == null) collectionItem = new List<int>();
                if (b.WireType != WireType.String) {
                    int i = b.FieldNumber;
                    do collectionItem.Add(b.ReadInt32()); while (b.TryReadFieldHeader(i));
                } else {
                    SubItemToken token = ProtoReader.StartSubItem(b);
                    while (ProtoReader.HasSubValue(WireType.Variant, b)) collectionItem.Add(b.ReadInt32());
                    ProtoReader.EndSubItem(token, b);
                }
                if ((object)d != (object)collectionItem) a.Second = collectionItem;
                break;
            default :
                if (a == null) {
                    Tuple<int,List<int>> typedObject = new Tuple<int,List<int>>();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            Tuple<int,List<int>> typedObject = new Tuple<int,List<int>>();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// Encodes a user as up to 12 fields: Guids for Id and RoomId, strings for the names, email,
    /// external id and gender, bools for the guest and online flags, and ints for the avatar and
    /// colour. TimeCreation is always written as field 4, while every other member is skipped at
    /// its default.
    /// </summary>
    private static void Write(User a, ProtoWriter b) {
        if (a.GetType() != typeof(User)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(User), a.GetType());
        }
        if (a.Id != (System.Guid.Empty)) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, b);
            BclHelpers.WriteGuid(a.Id, b);
        }
        if (a.Name != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, b);
            ProtoWriter.WriteString(a.Name, b);
        }
        if (a.Email != null) {
            ProtoWriter.WriteFieldHeader(3, WireType.String, b);
            ProtoWriter.WriteString(a.Email, b);
        }
        // There is no default check here, so even a user with nothing else set produces the
        // field-4 header and a nested date message.
        ProtoWriter.WriteFieldHeader(4, WireType.String, b);
        BclHelpers.WriteDateTime(a.TimeCreation, b);
        if (a.IsGuest != (false)) {
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, b);
            ProtoWriter.WriteBoolean(a.IsGuest, b);
        }
        if (a.IsOnline != (false)) {
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, b);
            ProtoWriter.WriteBoolean(a.IsOnline, b);
        }
        if (a.RoomId != (System.Guid.Empty)) {
            ProtoWriter.WriteFieldHeader(7, WireType.String, b);
            BclHelpers.WriteGuid(a.RoomId, b);
        }
        if (a.avatar_id != (0)) {
            ProtoWriter.WriteFieldHeader(8, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.avatar_id, b);
        }
        if (a.Fullname != null) {
            ProtoWriter.WriteFieldHeader(9, WireType.String, b);
            ProtoWriter.WriteString(a.Fullname, b);
        }
        // Strings are emitted only when non-null. FacebookId is sent under header 0x52, so a user
        // without one contributes nothing for field 10.
        if (a.FacebookId != null) {
            ProtoWriter.WriteFieldHeader(10, WireType.String, b);
            ProtoWriter.WriteString(a.FacebookId, b);
        }
        if (a.Gender != null) {
            ProtoWriter.WriteFieldHeader(11, WireType.String, b);
            ProtoWriter.WriteString(a.Gender, b);
        }
        // colorIndex 0 is omitted. A receiver building a new User therefore sees whatever the
        // constructor assigns, which may or may not be 0.
        if (a.colorIndex != 0) {
            ProtoWriter.WriteFieldHeader(12, WireType.Variant, b);
            ProtoWriter.WriteInt32(a.colorIndex, b);
        }
    }
    /// <summary>
    /// Reads user fields by number into a or a new User and is used for members, creators and tuple
    /// halves. Guids and the date are replaced, strings are set only when non-null, and unknown
    /// numbers are skipped.
    /// </summary>
    private static User Read(User a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            case 1 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                // The nested Guid message under field 1 replaces Id. RoomId uses the same helper
                // under field 7.
                a.Id = BclHelpers.ReadGuid(b);
                break;
            case 2 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string d;
                if ((d = b.ReadString()) != null) {
                    a.Name = d;
                }
                break;
            case 3 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string e;
                if ((e = b.ReadString()) != null) {
                    a.Email = e;
                }
                break;
            case 4 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.TimeCreation = BclHelpers.ReadDateTime(b);
                break;
            case 5 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.IsGuest = b.ReadBoolean();
                break;
            case 6 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.IsOnline = b.ReadBoolean();
                break;
            case 7 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.RoomId = BclHelpers.ReadGuid(b);
                break;
            case 8 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.avatar_id = b.ReadInt32();
                break;
            case 9 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string f;
                if ((f = b.ReadString()) != null) {
                    a.Fullname = f;
                }
                break;
            case 10 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string g;
                if ((g = b.ReadString()) != null) {
                    a.FacebookId = g;
                }
                break;
            case 11 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                string h;
                if ((h = b.ReadString()) != null) {
                    a.Gender = h;
                }
                break;
            case 12 :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                a.colorIndex = b.ReadInt32();
                break;
            default :
                if (a == null) {
                    User typedObject = new User();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            User typedObject = new User();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// Checks only the exact runtime type and writes no fields. An instance therefore serializes to
    /// zero bytes, and none of its state crosses the wire through this model.
    /// </summary>
    private static void Write(AesEncryption a, ProtoWriter b) {
        if (a.GetType() != typeof(AesEncryption)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(AesEncryption), a.GetType());
        }
    }
    /// <summary>
    /// Every field number goes to the default branch and is skipped. The result is always an
    /// AesEncryption holding only what its constructor sets, whether input was present or not.
    /// </summary>
    private static AesEncryption Read(AesEncryption a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            default :
                if (a == null) {
                    AesEncryption typedObject = new AesEncryption();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            AesEncryption typedObject = new AesEncryption();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// Like the AesEncryption writer, it rejects derived types and then writes nothing. The object
    /// is represented on the wire only by its presence as a field.
    /// </summary>
    private static void Write(APIKey a, ProtoWriter b) {
        if (a.GetType() != typeof(APIKey)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(APIKey), a.GetType());
        }
    }
    /// <summary>
    /// Skips every incoming field and returns either the passed instance unchanged or a newly
    /// constructed APIKey.
    /// </summary>
    private static APIKey Read(APIKey a, ProtoReader b) {
        int c;
        while ((c = b.ReadFieldHeader()) > 0) switch (c) {
            default :
                if (a == null) {
                    APIKey typedObject = new APIKey();
                    ProtoReader.NoteObject(typedObject, b);
                    a = typedObject;
                }
                b.SkipField();
                break;
        }
        if (a == null) {
            APIKey typedObject = new APIKey();
            ProtoReader.NoteObject(typedObject, b);
            a = typedObject;
        }
        return a;
    }

    /// <summary>
    /// Returns the table key for an exact type match and -1 otherwise. For example, typeof(Room)
    /// gives 11, which Serialize and Deserialize route to the Room overloads, while a type not in
    /// the table, such as List&lt;Room&gt;, gives -1.
    /// </summary>
    protected override int GetKeyImpl(System.Type type) {
        int value;
        if (knownTypes.TryGetValue(type, out value))
        {
            return value;
        }
        return -1;
    }

    /// <summary>
    /// Casts value to the type that belongs to key and calls its Write overload. An unlisted key
    /// returns without writing anything. A value whose runtime type does not match the key's type
    /// fails at the cast.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter dest) {
        switch (key) {
            default:
                return;
            // The enum keys go through the standalone enum writers, which emit their own field-1
            // header. For example, key 0 with RollDice writes 0x08 0x02.
            case 0 : Write((GameDataMessageType)value, dest); break;
            case 1 : Write((GameDataMessage)value, dest); break;
            case 2 : Write((GameMessageRequestType)value, dest); break;
            case 3 : Write((GameMessageRequest)value, dest); break;
            case 4 : Write((GameMessageRespondType)value, dest); break;
            case 5 : Write((GameMessageRespond)value, dest); break;
            case 6 : Write((PlayerData)value, dest); break;
            case 7 : Write((PatchData)value, dest); break;
            case 8 : Write((PolicyData)value, dest); break;
            case 9 : Write((GovType)value, dest); break;
            case 10 : Write((GovGoal)value, dest); break;
            case 11 : Write((Room)value, dest); break;
            case 12 : Write((Tuple<int,int>)value, dest); break;
            case 13 : Write((Tuple<int,float>)value, dest); break;
            case 14 : Write((Tuple<string,string>)value, dest); break;
            case 15 : Write((Tuple<User,string>)value, dest); break;
            case 16 : Write((Tuple<Room,string>)value, dest); break;
            case 17 : Write((Tuple<Room,int>)value, dest); break;
            case 18 : Write((Tuple<User,Tuple<int,int>>)value, dest); break;
            case 19 : Write((Tuple<User,Tuple<Room,int>>)value, dest); break;
            case 20 : Write((Tuple<List<int>,Room>)value, dest); break;
            case 21 : Write((Tuple<List<Tuple<int,float>>,List<int>>)value, dest); break;
            case 22 : Write((Tuple<int,PolicyData>)value, dest); break;
            case 23 : Write((Tuple<int,List<int>>)value, dest); break;
            case 24 : Write((User)value, dest); break;
            case 25 : Write((AesEncryption)value, dest); break;
            case 26 : Write((APIKey)value, dest); break;
        }
    }
    /// <summary>
    /// value is either an existing instance to merge into or null. The result is the populated
    /// object, boxed for the enum keys. An unlisted key returns null without reading anything from
    /// source.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader source) {
        switch (key) {
            default: return null;
            // The enum keys go through the helpers below instead of a direct cast, because casting
            // a null object to an enum would throw NullReferenceException.
            case 0 : return ReadGameDataMessageType(value, source);
            case 1 : return Read((GameDataMessage)value, source);
            case 2 : return ReadGameMessageRequestType(value, source);
            case 3 : return Read((GameMessageRequest)value, source);
            case 4 : return ReadGameMessageRespondType(value, source);
            case 5 : return Read((GameMessageRespond)value, source);
            case 6 : return Read((PlayerData)value, source);
            case 7 : return Read((PatchData)value, source);
            case 8 : return Read((PolicyData)value, source);
            case 9 : return ReadGovType(value, source);
            case 10 : return ReadGovGoal(value, source);
            case 11 : return Read((Room)value, source);
            case 12 : return Read((Tuple<int,int>)value, source);
            case 13 : return Read((Tuple<int,float>)value, source);
            case 14 : return Read((Tuple<string,string>)value, source);
            case 15 : return Read((Tuple<User,string>)value, source);
            case 16 : return Read((Tuple<Room,string>)value, source);
            case 17 : return Read((Tuple<Room,int>)value, source);
            case 18 : return Read((Tuple<User,Tuple<int,int>>)value, source);
            case 19 : return Read((Tuple<User,Tuple<Room,int>>)value, source);
            case 20 : return Read((Tuple<List<int>,Room>)value, source);
            case 21 : return Read((Tuple<List<Tuple<int,float>>,List<int>>)value, source);
            case 22 : return Read((Tuple<int,PolicyData>)value, source);
            case 23 : return Read((Tuple<int,List<int>>)value, source);
            case 24 : return Read((User)value, source);
            case 25 : return Read((AesEncryption)value, source);
            case 26 : return Read((APIKey)value, source);
        }
    }
    /// <summary>
    /// Unboxes value only when it is present and otherwise passes the enum default. The Read
    /// overload ignores its first argument in both cases. The decoded member is boxed back to
    /// object for Deserialize.
    /// </summary>
    internal static object ReadGameDataMessageType(object value, ProtoReader source) {
        if (value != null) {
            return Read((GameDataMessageType)value, source);
        }
        return Read(default(GameDataMessageType), source);
    }
    /// <summary>
    /// Works the same way for request types. A null value becomes default(GameMessageRequestType),
    /// and the result depends only on the varint read from source.
    /// </summary>
    internal static object ReadGameMessageRequestType(object value, ProtoReader source) {
        if (value != null) {
            return Read((GameMessageRequestType)value, source);
        }
        return Read(default(GameMessageRequestType), source);
    }
    /// <summary>
    /// The null check avoids unboxing null. Either branch reads one varint and returns the matching
    /// respond member boxed, or throws for an unknown number.
    /// </summary>
    internal static object ReadGameMessageRespondType(object value, ProtoReader source) {
        if (value != null) {
            return Read((GameMessageRespondType)value, source);
        }
        return Read(default(GameMessageRespondType), source);
    }
    /// <summary>
    /// Applies the same null guard for GovType. A wire value of 1 comes back as a boxed human.
    /// </summary>
    internal static object ReadGovType(object value, ProtoReader source) {
        if (value != null) {
            return Read((GovType)value, source);
        }
        return Read(default(GovType), source);
    }
    /// <summary>
    /// Applies the same null guard for GovGoal. A wire value of 2 comes back as a boxed custom, and
    /// any number above 2 throws from the Read overload.
    /// </summary>
    internal static object ReadGovGoal(object value, ProtoReader source) {
        if (value != null) {
            return Read((GovGoal)value, source);
        }
        return Read(default(GovGoal), source);
    }
}
