/*
 * Tests the message serialization in two ways. The first checks that the precompiled MySerializer
 * model writes the same protobuf bytes as protobuf-net's RuntimeTypeModel.Default for a sample of
 * each message type, and that each model can read what the other wrote. The second sends requests,
 * responds and data messages built by the Util helpers through serialization and checks that they
 * come back intact. The Write and Read helpers wrap the streams, and the Sample builders feed the
 * Samples sequence. Each Util-built message carries an MD5 checksum of its payload bytes, and a
 * request payload is AES-decrypted before it is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LidgrenServer;
using ProtoBuf;
using ProtoBuf.Meta;
using Xunit;

public class MessageTests
{
    /// <summary>
    /// Serializes into a fresh stream and returns a copy of its contents, so the array stays valid
    /// after the stream is disposed.
    /// </summary>
    static byte[] Write(TypeModel model, object value)
    {
        using (var m = new MemoryStream())
        {
            model.Serialize(m, value);
            // ToArray copies only the bytes written, without the stream's spare buffer capacity,
            // so byte-for-byte comparisons are exact.
            return m.ToArray();
        }
    }

    /// <summary>
    /// Takes the type explicitly because the values come in as object; passing null as the existing
    /// value makes the model create a new instance.
    /// </summary>
    static object Read(TypeModel model, byte[] data, Type type)
    {
        using (var m = new MemoryStream(data))
            return model.Deserialize(m, null, type);
    }

    static User SampleUser()
    {
        // Guid.NewGuid gives each call fresh ids, so the tests only compare serializations of the
        // same instance, never two separately built samples.
        return new User { Id = Guid.NewGuid(), Name = "ana", Email = "a@b.c", TimeCreation = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc), IsGuest = true, IsOnline = true, RoomId = Guid.NewGuid(), avatar_id = 3, Fullname = "Ana B", FacebookId = "fb", Gender = "f", colorIndex = 2 };
    }

    static Room SampleRoom()
    {
        // The room nests users as Creator, Members and MembersDisconnected, so one room also
        // exercises nested messages and lists of them.
        Room r = new Room { Id = Guid.NewGuid(), Name = "room", Creator = SampleUser(), TimeCreation = new DateTime(2021, 1, 2, 3, 4, 5, DateTimeKind.Utc), IsOpen = true, maxPlayer = 5, gameTurnDuration = 20, map = 2, govtype = GovType.computer, govgoal = GovGoal.custom, seed = 77, gameTurn = 4, hasPassword = true };
        r.Members.Add(SampleUser());
        r.Members.Add(SampleUser());
        r.Status.Add(true);
        r.Status.Add(false);
        r.MembersDisconnected.Add(SampleUser());
        r.humanConfig.AddRange(new[] { true, false, true, false, true });
        return r;
    }

    static PatchData SamplePatch()
    {
        // The float values are exact binary fractions (1.5, -2.25, 3.75) and include a negative
        // one.
        return new PatchData { patchType = 1, patchState = 2, assetType = 3, assetPatchType = 4, assetCost = 500, assetInvestation = 60, assetMortage = 70, assetValue = 80, assetInvestationDuration = 9, assetCurrentInvestationDuration = 10, assetReinvestCount = 11, assetCooldownTurn = 12, landscapeDataCarbonStock = 1.5f, landscapeDataBiodifersity = -2.25f, landscapeDataFoodSecurity = 3.75f, landscapeDataCount = 13, assetIsRent = true, assetIsPayOnInvest = true };
    }

    static PolicyData SamplePolicy()
    {
        return new PolicyData { assetType = 3, isBan = true, banProbability = 40, returnInvest = -5, isAllAsset = true, buyPrice = 120, goesToCommunity = true, turnDuration = 6 };
    }

    // One value of every type MySerializer registers, each field set away from its default.
    static IEnumerable<object> Samples()
    {
        yield return GameDataMessageType.AuctionRaise;
        yield return GameDataMessageUtil.Create(GameDataMessageType.SynchPlayer, 3, 42, 2);
        yield return GameMessageRequestType.RemAIRequest;
        yield return GameMessageRequestUtil.Create(GameMessageRequestType.JoinRoomRequest, Guid.NewGuid(), "pw");
        yield return GameMessageRespondType.KickPlayerRespond;
        yield return GameMessageRespondUtil.Create(GameMessageRespondType.UpdateRoomInfo, SampleRoom(), false, "note");
        yield return new PlayerData { walletCash = 1000, walletLoan = 200, assetValue = 300, ownedPatch = new List<PatchData> { SamplePatch(), SamplePatch() }, landscapeInfDataCarbonStock = 1.25f, landscapeInfDataBiodifersity = 2.5f, landscapeInfDataFoodSecurity = -3f, landscapeInfDataCount = 4, dataCount = 5, arrFood = new List<float> { 1f, 2f }, arrBiodiff = new List<float> { 3.5f } };
        yield return SamplePatch();
        yield return SamplePolicy();
        yield return GovType.human;
        yield return GovGoal.hard;
        yield return SampleRoom();
        // Qualified because `using System` also brings System.Tuple into scope.
        yield return new LidgrenServer.Tuple<int, int>(-3, 9);
        yield return new LidgrenServer.Tuple<int, float>(7, 0.5f);
        yield return new LidgrenServer.Tuple<string, string>("mail", "pass");
        yield return new LidgrenServer.Tuple<User, string>(SampleUser(), "x");
        yield return new LidgrenServer.Tuple<Room, string>(SampleRoom(), "secret");
        yield return new LidgrenServer.Tuple<Room, int>(SampleRoom(), 3);
        // Nested generic tuples check that each closed generic combination is handled by
        // MySerializer as well.
        yield return new LidgrenServer.Tuple<User, LidgrenServer.Tuple<int, int>>(SampleUser(), new LidgrenServer.Tuple<int, int>(1, 2));
        yield return new LidgrenServer.Tuple<User, LidgrenServer.Tuple<Room, int>>(SampleUser(), new LidgrenServer.Tuple<Room, int>(SampleRoom(), 4));
        yield return new LidgrenServer.Tuple<List<int>, Room>(new List<int> { 1, 2, 3 }, SampleRoom());
        yield return new LidgrenServer.Tuple<List<LidgrenServer.Tuple<int, float>>, List<int>>(new List<LidgrenServer.Tuple<int, float>> { new LidgrenServer.Tuple<int, float>(1, 1.5f), new LidgrenServer.Tuple<int, float>(2, 2.5f) }, new List<int> { 8, 9 });
        yield return new LidgrenServer.Tuple<int, PolicyData>(2, SamplePolicy());
        yield return new LidgrenServer.Tuple<int, List<int>>(1, new List<int> { 4, 5, 6 });
        yield return SampleUser();
    }

    [Fact]
    public void MySerializerMatchesProtobufNetDefaultBothWays()
    {
        MySerializer precompiled = new MySerializer();
        int count = 0;
        foreach (object value in Samples())
        {
            Type type = value.GetType();
            byte[] reference = Write(RuntimeTypeModel.Default, value);
            byte[] mine = Write(precompiled, value);
            // Guards against both models writing nothing, in which case the equality below would
            // pass for an empty message; type.Name labels the failing sample.
            Assert.True(reference.Length > 0, type.Name);
            Assert.Equal(reference, mine);
            // What one writes, the other reads back to the same value.
            Assert.Equal(reference, Write(RuntimeTypeModel.Default, Read(precompiled, reference, type)));
            Assert.Equal(reference, Write(precompiled, Read(RuntimeTypeModel.Default, mine, type)));
            count++;
        }
        // Equals the number of yields in Samples, so adding a sample means updating this count; it
        // also catches the loop ending early.
        Assert.Equal(25, count);
        // The two registered types with no fields write nothing and read back an instance.
        Assert.Empty(Write(precompiled, new AesEncryption()));
        // With no fields to read, an empty input must still produce an instance rather than null.
        Assert.IsType<AesEncryption>(Read(precompiled, new byte[0], typeof(AesEncryption)));
    }

    [Fact]
    public void UnlistedEnumValueThrowsInMySerializer()
    {
        // 99 is cast to the enum without being one of its listed members; any exception type is
        // accepted.
        Assert.ThrowsAny<Exception>(() => Write(new MySerializer(), (GameDataMessageType)99));
    }

    [Fact]
    public void RequestAndRespondSurviveTheWireWithAesAndChecksum()
    {
        Guid sender = Guid.NewGuid();
        GameMessageRequest request = GameMessageRequestUtil.Create(GameMessageRequestType.CreateRoomRequest, sender, new LidgrenServer.Tuple<string, string>("room", "pw"));
        byte[] wire;
        using (var m = new MemoryStream())
        {
            // The static Serializer uses the default runtime model, unlike the tests above that
            // pass a model in.
            Serializer.Serialize(m, request);
            wire = m.ToArray();
        }
        GameMessageRequest back;
        using (var m = new MemoryStream(wire))
            back = Serializer.Deserialize<GameMessageRequest>(m);
        Assert.Equal(GameMessageRequestType.CreateRoomRequest, back.RequestType);
        Assert.Equal(sender, back.SenderId);
        // The checksum is computed over MsgObject as it arrived, which is the still-encrypted
        // payload, since decryption happens only on the next step.
        Assert.Equal(Checksum(back.MsgObject), back.CheckSum);
        LidgrenServer.Tuple<string, string> payload;
        using (var m = new MemoryStream(AesEncryption.Decrypt(back.MsgObject)))
            payload = Serializer.Deserialize<LidgrenServer.Tuple<string, string>>(m);
        Assert.Equal("room", payload.First);
        Assert.Equal("pw", payload.Second);

        Room room = SampleRoom();
        // Goes through the Util pair's own Serialize and Deserialize, not a stream, to test their
        // round trip.
        GameMessageRespond respond = GameMessageRespondUtil.Deserialize(GameMessageRespondUtil.Serialize(GameMessageRespondUtil.Create(GameMessageRespondType.CreateRoomRespond, room, true, "ok")));
        Assert.True(respond.IsSuccess);
        Assert.Equal("ok", respond.message);
        Assert.Equal(Checksum(respond.MsgObject), respond.CheckSum);
        Room got = respond.GetMessage<Room>();
        Assert.Equal(room.Id, got.Id);
        // Comparing the second member checks that list order is kept across the wire.
        Assert.Equal(room.Members[1].Name, got.Members[1].Name);
        Assert.Equal(GovGoal.custom, got.govgoal);

        // A data message is built and read back in memory only, checking that GetMessage recovers
        // a List<int> payload.
        GameDataMessage data = GameDataMessageUtil.Create(GameDataMessageType.RollDice, 0, new List<int> { 3, 4, 5 }, 1);
        Assert.Equal(new List<int> { 3, 4, 5 }, data.GetMessage<List<int>>());

        // A payload changed on the way no longer matches its checksum.
        respond.MsgObject[0] ^= 0xFF;
        Assert.NotEqual(Checksum(respond.MsgObject), respond.CheckSum);
    }

    static string Checksum(byte[] data)
    {
        // BitConverter.ToString writes uppercase hex pairs joined by hyphens; for example, bytes
        // 0x0A, 0xFF become "0A-FF".
        using (var md5 = System.Security.Cryptography.MD5.Create())
            return BitConverter.ToString(md5.ComputeHash(data));
    }
}
