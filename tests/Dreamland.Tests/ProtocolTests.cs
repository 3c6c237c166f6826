/*
 * Tests the wire format by packing real command objects, unpacking their bytes into fresh
 * instances and comparing fields. Other tests drive the CUtility byte helpers directly, writing
 * into a List<byte> and reading back through a ref cursor. Each test builds its own data, so no
 * state is shared between tests.
 */
using System.Collections.Generic;
using dreamland;
using Xunit;

// The wire format: the real command classes through their own Pack() and UnPack().
public class ProtocolTests
{
    /// <summary>
    /// Pack must run first because it is what fills mData. The bytes then go to a new T, so any
    /// field that matches came through the byte form and not through the shared object.
    /// </summary>
    static T RoundTrip<T>(stNullClientCmd sent) where T : stNullClientCmd, new()
    {
        sent.Pack();
        var got = new T();
        got.UnPack(sent.mData.ToArray());
        return got;
    }

    [Fact]
    public void FixedLayoutMessageKeepsHeaderNumbersAndStrings()
    {
        var sent = new ChatClientCmd.stChannelChatClientCmd
        {
            dwType = 3, dwFromID = 123456, dwChatTime = 99, pstrName = "张三", pstrChat = "你好 world", linkType = 2, linkData = 0xABCDEF01,
        };
        var got = RoundTrip<ChatClientCmd.stChannelChatClientCmd>(sent);

        Assert.Equal(sent.gsCmd, got.gsCmd);
        Assert.Equal(sent.gsParam, got.gsParam);
        // Only the top bit of the timestamp is asserted; the test sets no timestamp of its own, so
        // the remaining bits are not fixed here.
        Assert.Equal(0x80000000u, got.dwTimestamp & 0x80000000u);
        Assert.Equal((byte)3, got.dwType);
        Assert.Equal(123456u, got.dwFromID);
        Assert.Equal("张三", got.pstrName);
        Assert.Equal("你好 world", got.pstrChat);
        Assert.Equal(0xABCDEF01, got.linkData);
        // 10-byte header + 2 + 4 + 4 + 32 + 384 + 1 + 4
        Assert.Equal(10 + 431, sent.mData.Count);
    }

    [Fact]
    public void ProtobufBodiedMessageRoundTrips()
    {
        var sent = new CardKillClientCmd.stRoomList();
        sent.objProtobuf = new CkRoomList();
        var room = new CkRoom();
        sent.objProtobuf.room.Add(room);
        var got = RoundTrip<CardKillClientCmd.stRoomList>(sent);

        Assert.Equal((byte)7, got.gsCmd);
        Assert.Single(got.objProtobuf.room);
    }

    [Fact]
    public void EmptyProtobufBodyLeavesTheMessageEmpty()
    {
        var sent = new CardKillClientCmd.stRoomList();
        var got = RoundTrip<CardKillClientCmd.stRoomList>(sent);
        // With no body assigned, the round trip must still give a null body rather than an empty
        // message object.
        Assert.Null(got.objProtobuf);
    }

    [Fact]
    public void NumbersAreLittleEndianBothWays()
    {
        var data = new List<byte>();
        CUtility.ushortToBytesList(0x1234, data);
        CUtility.uintToBytesList(0xA1B2C3D4, data);
        CUtility.ulongToBytesList(0x0102030405060708UL, data);
        CUtility.floatToBytesList(1.5f, data);
        var bytes = data.ToArray();

        // Low byte first: 0x1234 is written as 34 12, and 0xA1B2C3D4 as D4 C3 B2 A1.
        Assert.Equal(new byte[] { 0x34, 0x12, 0xD4, 0xC3, 0xB2, 0xA1 }, bytes[..6]);
        int pos = 0;
        Assert.Equal(0x1234, CUtility.BytesToUshort(bytes, ref pos));
        Assert.Equal(0xA1B2C3D4u, CUtility.BytesTouint(bytes, ref pos));
        Assert.Equal(0x0102030405060708UL, CUtility.BytesToULong(bytes, ref pos));
        Assert.Equal(1.5f, CUtility.BytesTofloat(bytes, ref pos));
        // Each read advances pos by the size it consumed (2 + 4 + 8 + 4 = 18), so ending at the
        // array length shows nothing was skipped or read twice.
        Assert.Equal(bytes.Length, pos);
    }

    [Fact]
    public void FixedSizeStringsArePaddedAndCutAtTheFirstNul()
    {
        var data = new List<byte>();
        CUtility.stringToBytesList("梦境", data, 16);
        Assert.Equal(16, data.Count);
        Assert.Equal("梦境", CUtility.BytesToString(data.ToArray(), 0, 16));

        int pos = 2;
        // Reading 3 bytes from offset 2 of a 4-byte array would end at 5, past the end, so the
        // call gives null and leaves the cursor at 2.
        Assert.Null(CUtility.BytesToBytesRef(new byte[4], ref pos, 3));
        Assert.Equal(2, pos);
    }
}
