// Stand-in for the game's servers (login server and gateway). It holds no game rules: it listens on
// 127.0.0.1 at [Normal] ServerPort of data/setting.ini, speaks NetClient's framing, and answers each
// client message (cmd, param) with the messages that a script names, each built as one of the
// client's own command classes and packed with its own Pack().
//
// Script (JSON):
// { "onConnect": [ message… ],
//   "rules": [ { "when": [cmd, param], "send": [ message… ] }, … ] }
// "when" may go on with [offset, byte] pairs that the request must hold too (e.g. [7, 2, [18, 0]]: a
// stOp whose type byte is 0), for messages that share (cmd, param). "unless": [ [[offset, byte], …], … ] keeps a rule
// from a request that holds all the pairs of any one entry (e.g. a password other than the account's). A pair may take a mask
// as its third number, [offset, byte, mask]: the request's byte and the mask must give that byte (e.g. [10, 1, 1]: bit 0 set).
// message: { "class": "LoginClientCmd.stLoginZoneListClientCmd", "set": { field: value, … },
//            "append": [ ["u8", 1], ["u16", 2], ["u32", 3], ["f32", 1.5], ["str", 33, "text"] ], "reply": false }
// Fields and properties are set by name; nested objects and arrays follow the field's type. Where a
// class packs less than it unpacks (many server-to-client messages), "append" writes the rest of the
// body after what Pack() wrote: little-endian numbers, strings as fixed-size NUL-padded UTF-8, and
// ["req", offset, count]: bytes of the client message that the rule answers (e.g. a name it sent), and
// ["pb", "dreamland.ClientObjects", {…}]: a u16 length, then that protobuf message (set as "set" sets).
// Where a class packs another layout than it unpacks, "body" (same entries) replaces what Pack() wrote
// after the 10-byte header. The string "$port" stands for the port the stand-in listens on (also as a
// number in "append"/"body"). A message with "reply": true echoes the request's timestamp (an answer to
// RequestServerYieldReturn); others carry the server's clock. A protobuf message class (the client's
// stProtobufClientCmd<T>, which packs only the header) given "set": { "protobuf": {…} } gets its body as
// it unpacks it: a u16 length, then that message serialized with protobuf-net.
// What the server keeps of a connection's game (a player's root bone, an item's count): "state": { name: value, … } at the
// script's top gives each connection its own copy; a rule's "add": { name: delta, … } changes it before the rule
// sends, in order (a delta may be "$other": that value, e.g. a cost that grows), and "$name" stands for its value wherever "$port" may stand.
// A rule's "need": { name: least, … } lets it act only while each value is at least that much; else it sends its "refuse": [ message… ]
// (if any) and changes nothing, as a server refuses what the player can't pay. "$now" is the server's clock in Unix seconds when it
// sends, "$now+86400" a day on (a time the client counts down from its own clock). A rule's "per": offset takes its "need" and "add"
// that many times over as the request's byte there says (the count asked, e.g. of the items bought).
// Every message received is written to standard output as "recv cmd,param".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading;

public static class GameServer
{
    static JsonElement script;
    static int port;
    [ThreadStatic] static Dictionary<string, long> state; // this connection's game state (the script's "state")
    static readonly Assembly client = typeof(stNullClientCmd).Assembly;

    /// <summary>Every (cmd, param) received, in order: what reached the server.</summary>
    internal static readonly System.Collections.Concurrent.ConcurrentQueue<(byte cmd, byte param)> received = new System.Collections.Concurrent.ConcurrentQueue<(byte, byte)>();
    /// <summary>Every message received, whole (header and body), in the same order.</summary>
    internal static readonly System.Collections.Concurrent.ConcurrentQueue<byte[]> receivedMessages = new System.Collections.Concurrent.ConcurrentQueue<byte[]>();

    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: GameServer <script.json> [setting.ini]");
            return 2;
        }
        Start(File.ReadAllText(args[0]), ReadPort(args.Length > 1 ? args[1] : Path.Combine("data", "setting.ini")));
        Console.WriteLine("listening 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    /// <summary>Listens on 127.0.0.1:listenPort and answers from the script, on background threads.</summary>
    internal static TcpListener Start(string scriptJson, int listenPort)
    {
        script = JsonDocument.Parse(scriptJson).RootElement;
        port = listenPort;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    var socket = listener.AcceptTcpClient();
                    new Thread(() => Serve(socket)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { } // stopped
            catch (InvalidOperationException) { } // stopped between two accepts
        }) { IsBackground = true }.Start();
        return listener;
    }

    /// <summary>[Normal] ServerPort of the client's setting.ini, read as GamePrefs.ServerPort reads it.</summary>
    internal static int ReadPort(string ini) => int.Parse(INIOperationClass.INIGetStringValue(ini, "Normal", "ServerPort", "10004"));

    static void Serve(TcpClient socket)
    {
        var stream = socket.GetStream();
        state = script.TryGetProperty("state", out var initial) ? initial.EnumerateObject().ToDictionary(v => v.Name, v => v.Value.GetInt64()) : new Dictionary<string, long>();
        try
        {
            if (script.TryGetProperty("onConnect", out var first)) Send(stream, first, null);
            while (true)
            {
                var msg = ReadFrame(stream);
                if (msg == null) break;
                byte cmd = msg[0], param = msg.Length > 5 ? msg[5] : (byte)0;
                Console.WriteLine("recv " + cmd + "," + param);
                received.Enqueue((cmd, param));
                receivedMessages.Enqueue(msg);
                foreach (var rule in script.GetProperty("rules").EnumerateArray())
                {
                    var when = rule.GetProperty("when");
                    Func<JsonElement, bool> holds = at => at[0].GetInt32() < msg.Length && (msg[at[0].GetInt32()] & (at.GetArrayLength() > 2 ? at[2].GetInt32() : 255)) == at[1].GetInt32();
                    if (when[0].GetInt32() == cmd && when[1].GetInt32() == param && when.EnumerateArray().Skip(2).All(holds)
                        && !(rule.TryGetProperty("unless", out var unless) && unless.EnumerateArray().Any(pairs => pairs.EnumerateArray().All(holds))))
                    {
                        long times = rule.TryGetProperty("per", out var per) ? msg[per.GetInt32()] : 1;
                        if (rule.TryGetProperty("need", out var need) && need.EnumerateObject().Any(v => state[v.Name] < Number(v.Value) * times))
                        {
                            if (rule.TryGetProperty("refuse", out var refuse)) Send(stream, refuse, msg);
                            continue;
                        }
                        if (rule.TryGetProperty("add", out var add)) foreach (var v in add.EnumerateObject()) state[v.Name] += Number(v.Value) * times;
                        Send(stream, rule.GetProperty("send"), msg);
                    }
                }
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        socket.Close();
    }

    // NetClient's framing: a 4-byte little-endian length, then the message.
    static byte[] ReadFrame(Stream stream)
    {
        var head = ReadExactly(stream, 4);
        return head == null ? null : ReadExactly(stream, BitConverter.ToInt32(head, 0));
    }

    static byte[] ReadExactly(Stream stream, int count)
    {
        var buf = new byte[count];
        for (int got = 0; got < count;)
        {
            int n = stream.Read(buf, got, count - got);
            if (n <= 0) return null;
            got += n;
        }
        return buf;
    }

    static void Send(Stream stream, JsonElement messages, byte[] request)
    {
        foreach (var m in messages.EnumerateArray())
        {
            var cmd = (stNullClientCmd)Build(FindType(m.GetProperty("class").GetString()), m.TryGetProperty("set", out var set) ? set : default);
            cmd.Pack();
            if (set.ValueKind == JsonValueKind.Object && set.TryGetProperty("protobuf", out _))
            {
                CardKillClientCmd.ProtobufPack(cmd.GetType().GetField("protobuf", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(cmd), cmd.mData);
            }
            if (m.TryGetProperty("body", out var body))
            {
                cmd.mData.RemoveRange(10, cmd.mData.Count - 10);
                Append(cmd.mData, body, request);
            }
            if (m.TryGetProperty("append", out var tail)) Append(cmd.mData, tail, request);
            var data = cmd.mData.ToArray();
            bool reply = m.TryGetProperty("reply", out var r) && r.GetBoolean() && request != null;
            uint stamp = reply ? BitConverter.ToUInt32(request, 6) : (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() & 0x7fffffff;
            BitConverter.GetBytes(stamp).CopyTo(data, 6);
            lock (stream)
            {
                stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
                stream.Write(data, 0, data.Length);
            }
        }
    }

    static void Append(List<byte> data, JsonElement values, byte[] request)
    {
        foreach (var v in values.EnumerateArray())
        {
            switch (v[0].GetString())
            {
                case "u8": data.Add((byte)Number(v[1])); break;
                case "u16": data.AddRange(BitConverter.GetBytes((ushort)Number(v[1]))); break;
                case "u32": data.AddRange(BitConverter.GetBytes((uint)Number(v[1]))); break;
                case "u64": data.AddRange(BitConverter.GetBytes((ulong)Number(v[1]))); break;
                case "req": data.AddRange(request.Skip(v[1].GetInt32()).Take(v[2].GetInt32())); break;
                case "f32": data.AddRange(BitConverter.GetBytes((float)v[1].GetDouble())); break;
                case "str":
                    var text = new byte[v[1].GetInt32()];
                    var utf8 = System.Text.Encoding.UTF8.GetBytes(v[2].GetString());
                    Array.Copy(utf8, text, Math.Min(utf8.Length, text.Length - 1));
                    data.AddRange(text);
                    break;
                case "pb": // ["pb", "dreamland.ClientObjects", {…}]: a u16 length, then that protobuf message
                    CardKillClientCmd.ProtobufPack(Build(client.GetType(v[1].GetString()) ?? FindType(v[1].GetString()), v[2]), data);
                    break;
                default: throw new ArgumentException("unknown append type " + v[0]);
            }
        }
    }

    static long Number(JsonElement v)
    {
        if (v.ValueKind != JsonValueKind.String) return v.GetInt64();
        var name = v.GetString().Substring(1);
        if (name.StartsWith("now")) return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + (name.Length > 3 ? long.Parse(name.Substring(3)) : 0);
        return name == "port" ? port : state[name];
    }

    static Type FindType(string name)
    {
        var type = client.GetType(name.Replace('.', '+'));
        if (type != null) return type;
        var found = client.GetTypes().Where(t => t.Name == name).ToList();
        if (found.Count != 1) throw new ArgumentException("no single client class named " + name);
        return found[0];
    }

    static object Build(Type type, JsonElement set)
    {
        // a class whose constructor has only optional parameters (e.g. stNebularVariable(byte idx = 255)) is made with their defaults
        var optional = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .FirstOrDefault(c => c.GetParameters().Length > 0 && c.GetParameters().All(p => p.IsOptional));
        var obj = type.IsValueType || type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null || optional == null
            ? Activator.CreateInstance(type, true) : optional.Invoke(optional.GetParameters().Select(p => p.DefaultValue).ToArray());
        if (set.ValueKind != JsonValueKind.Object) return obj;
        const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        foreach (var p in set.EnumerateObject())
        {
            var field = type.GetField(p.Name, all);
            var prop = field == null ? type.GetProperty(p.Name, all) : null;
            if (field == null && prop == null) throw new ArgumentException(type.Name + " has no member " + p.Name);
            var memberType = field != null ? field.FieldType : prop.PropertyType;
            if (prop != null && !prop.CanWrite && typeof(IList).IsAssignableFrom(memberType))
            {
                var list = (IList)prop.GetValue(obj);
                foreach (var item in p.Value.EnumerateArray()) list.Add(Convert(memberType.GetGenericArguments()[0], item));
                continue;
            }
            var value = Convert(memberType, p.Value);
            if (field != null) field.SetValue(obj, value); else prop.SetValue(obj, value);
        }
        return obj;
    }

    static object Convert(Type type, JsonElement v)
    {
        if (v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("$")) return System.Convert.ChangeType(Number(v), type);
        if (type == typeof(string)) return v.GetString();
        if (type.IsEnum) return Enum.ToObject(type, v.GetInt64());
        if (type.IsPrimitive) return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False
            ? System.Convert.ChangeType(v.GetBoolean(), type) : System.Convert.ChangeType(v.GetDouble(), type);
        if (type.IsArray)
        {
            var element = type.GetElementType();
            if (element == typeof(byte) && v.ValueKind == JsonValueKind.String)
                return System.Text.Encoding.UTF8.GetBytes(v.GetString());
            var items = v.EnumerateArray().ToList();
            var array = Array.CreateInstance(element, items.Count);
            for (int i = 0; i < items.Count; i++) array.SetValue(Convert(element, items[i]), i);
            return array;
        }
        if (typeof(IList).IsAssignableFrom(type))
        {
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in v.EnumerateArray()) list.Add(Convert(type.GetGenericArguments()[0], item));
            return list;
        }
        return Build(type, v);
    }
}
