// Stand-in for the game's web site (official_website, server_website and the notice host): a plain HTTP/1.1 server on 127.0.0.1.
//
//   dotnet run --project stubs/WebServer [-- [--setting data/setting.ini] [--store DIR] [--notices DIR]]
//
// Port: the one in [Normal] OfficialWebsite of setting.ini (ServerWebsite points at the same server).
// Store: DIR/web.json (default: <temp>/dreamland-web) keeps guest book, reports, accounts, orders and money logs.
// Notices: GET of any other path is served from the notices folder (default: notices/ beside the program),
// so the notice host's https://notice-storage.example/dreamland/Win/notice.txt is notices/dreamland/Win/notice.txt.
// Billing always answers unpaid; only the test-only /stand-in/... endpoints (which the client never calls) change that.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

public static class WebServer
{
    // ---------- what is stored ----------
    public class Reply { public byte Sayer; public string ReplyContent; public long CreateTime; }
    public class GuestBookEntry
    {
        public int IDNum; public string UserId, RoleId, NickName, Title, Content; public int GMode; public long PubTime;
        public byte State; // 1 player replied last, 2 GM replied last (unread), 3 GM replied last (read)
        public List<Reply> Replies = new List<Reply>();
    }
    public class Account
    {
        public string Phone = "", Mail = "", BankPass = ""; public bool Wechat;
        public string Fullname, Idno; public long RealnameTime;
        public string OldCode, NewCode, NewTarget; public bool Verified;
    }
    public class Order
    {
        public string OrderID, OutTradeNo, UserId, RoleId, ServerId, ChannelId, PayChannel;
        public long OrderNo; public int Diamonds; public double Amount; public long Created;
        public string Status = "unpaid";
    }
    public class MoneyLog { public string UserId, RoleId; public byte MoneyType; public long Change; public long LogTime; }
    public class Store
    {
        public int NextId = 1;
        public List<GuestBookEntry> GuestBook = new List<GuestBookEntry>();
        public List<JsonElement> Reports = new List<JsonElement>();
        public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public List<Order> Orders = new List<Order>();
        public List<MoneyLog> MoneyLogs = new List<MoneyLog>();
    }

    static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly object gate = new object();
    static Store store = new Store();
    static string storeFile, noticesDir;
    static readonly Random random = new Random();

    public static int Main(string[] args)
    {
        string setting = Path.Combine("data", "setting.ini");
        string storeDir = Path.Combine(Path.GetTempPath(), "dreamland-web");
        string notices = Path.Combine(AppContext.BaseDirectory, "notices");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--setting": setting = args[i + 1]; break;
                case "--store": storeDir = args[i + 1]; break;
                case "--notices": notices = args[i + 1]; break;
                default: Console.Error.WriteLine("usage: WebServer [--setting setting.ini] [--store DIR] [--notices DIR]"); return 2;
            }
        }
        int port = ReadPort(setting);
        Start(port, storeDir, notices);
        Console.WriteLine("listening 127.0.0.1:" + port + ", store " + storeFile + ", notices " + noticesDir);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    /// <summary>The port of [Normal] OfficialWebsite (80 when it names none).</summary>
    public static int ReadPort(string ini)
    {
        string section = null;
        foreach (var raw in File.ReadAllLines(ini))
        {
            var line = raw.Trim();
            if (line.StartsWith("[")) section = line.Trim('[', ']');
            else if (section == "Normal" && line.Contains('=') && line.Substring(0, line.IndexOf('=')).Trim() == "OfficialWebsite")
                return new Uri(line.Substring(line.IndexOf('=') + 1).Trim()).Port;
        }
        throw new InvalidDataException("no [Normal] OfficialWebsite in " + ini);
    }

    /// <summary>Listens on 127.0.0.1:port on background threads; Stop() the listener to end.</summary>
    public static TcpListener Start(int port, string storeDir, string notices)
    {
        Directory.CreateDirectory(storeDir);
        storeFile = Path.Combine(storeDir, "web.json");
        noticesDir = Path.GetFullPath(notices);
        lock (gate) store = File.Exists(storeFile) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storeFile), json) : new Store();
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
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { } // stopped between two accepts
        }) { IsBackground = true }.Start();
        return listener;
    }

    // ---------- HTTP/1.1, one request per connection ----------
    class Request { public string Method, Path; public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); public byte[] Body; public Dictionary<string, string> Form; }
    class Response { public int Code = 200; public string Type = "application/json; charset=utf-8"; public byte[] Body; }

    static void Serve(TcpClient socket)
    {
        using (socket)
        using (var stream = socket.GetStream())
        {
            try
            {
                var req = ReadRequest(stream);
                if (req == null) return;
                Response res;
                try { res = Handle(req); }
                catch (Exception e) { Console.Error.WriteLine(e); res = Json(new { issucceed = false, error = e.Message }, 500); }
                Console.WriteLine(req.Method + " " + req.Path + " " + res.Code);
                // Connection: close is sent with every answer, and the socket is then disposed.
                // HTTP/1.1 keeps a connection open by default, so without this header a client
                // could send a second request that is never read.
                var head = "HTTP/1.1 " + res.Code + " " + Reason(res.Code) + "\r\nContent-Type: " + res.Type + "\r\nContent-Length: " + res.Body.Length + "\r\nConnection: close\r\n\r\n";
                stream.Write(Encoding.ASCII.GetBytes(head));
                stream.Write(res.Body);
            }
            catch (IOException) { }
        }
    }

    static string Reason(int code) => code == 200 ? "OK" : code == 400 ? "Bad Request" : code == 404 ? "Not Found" : "Internal Server Error";

    static Request ReadRequest(Stream stream)
    {
        var head = new List<byte>();
        int b;
        while ((b = stream.ReadByte()) >= 0)
        {
            head.Add((byte)b);
            int n = head.Count;
            if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n') break;
        }
        if (b < 0) return null;
        var lines = Encoding.UTF8.GetString(head.ToArray()).Split("\r\n");
        var first = lines[0].Split(' ');
        if (first.Length < 2) return null;
        var req = new Request { Method = first[0].ToUpperInvariant() };
        foreach (var line in lines.Skip(1).Where(l => l.Contains(':')))
            req.Headers[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).Trim();
        // Only Content-Length sizes the body. A chunked body (Transfer-Encoding: chunked, which
        // HTTP/1.1 allows) is taken as empty here, and its bytes are left unread on the socket.
        int length = req.Headers.TryGetValue("Content-Length", out var cl) ? int.Parse(cl) : 0;
        req.Body = new byte[length];
        for (int read = 0; read < length;)
        {
            int got = stream.Read(req.Body, read, length - read);
            if (got <= 0) return null;
            read += got;
        }
        string target = first[1];
        int q = target.IndexOf('?');
        req.Path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
        req.Form = ParseUrlEncoded(q < 0 ? "" : target.Substring(q + 1));
        if (!(req.Headers.TryGetValue("Content-Type", out var type) && type.Contains("json")))
            foreach (var kv in ParseUrlEncoded(Encoding.UTF8.GetString(req.Body))) req.Form[kv.Key] = kv.Value;
        return req;
    }

    static Dictionary<string, string> ParseUrlEncoded(string s)
    {
        var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int e = pair.IndexOf('=');
            d[WebUtility.UrlDecode(e < 0 ? pair : pair.Substring(0, e))] = e < 0 ? "" : WebUtility.UrlDecode(pair.Substring(e + 1));
        }
        return d;
    }

    static Response Json(object o, int code = 200) => new Response { Code = code, Body = JsonSerializer.SerializeToUtf8Bytes(o, o.GetType(), json) };
    static object Ok(string error = "") => new { issucceed = true, error, code = 0 };
    static object Fail(string error, int code = -3) => new { issucceed = false, error, code };
    static string F(Request r, string key) => r.Form.TryGetValue(key, out var v) ? v : "";
    static void Save() => File.WriteAllText(storeFile, JsonSerializer.Serialize(store, json));
    static Account AccountOf(string userid)
    {
        if (!store.Accounts.TryGetValue(userid, out var a)) store.Accounts[userid] = a = new Account();
        return a;
    }

    static Response Handle(Request r)
    {
        switch (r.Path.ToLowerInvariant())
        {
            // ----- guest book (AdviseLayer) -----
            case "/game/guestbook/add": return Locked(() => GuestBookAdd(r));
            case "/game/guestbook/getguestbooklist": return Locked(() => GuestBookList(r));
            case "/game/guestbook/getguestbookcount": return Locked(() => GuestBookCount(r));
            case "/game/guestbook/getguestbookreplylist": return Locked(() => GuestBookReplyList(r));
            case "/game/guestbook/guestbookaddreply": return Locked(() => GuestBookAddReply(r, 1));
            // ----- reports (ReportLayer) -----
            case "/game/report/submitreport": return Locked(() => SubmitReport(r));
            // ----- sign-in service (SettingLayer, RealnameLayer) -----
            case "/api/userinfo/gamegetbindinfo": return Locked(() => BindInfo(r));
            case "/api/validatecode/gamesendvercodeold":
            case "/users/game/bind/sendcode-old": return Locked(() => SendCodeOld(r));
            case "/api/validatecode/gamecheckvercode":
            case "/users/game/bind/checkcode-old": return Locked(() => CheckCodeOld(r));
            case "/api/validatecode/gamecheckweixintoken": return Json(Fail("未绑定微信"));
            case "/api/validatecode/gamesendvercodenew": return Locked(() => SendCodeNew(r));
            case "/api/userinfo/gamebindsubmit": return Locked(() => BindSubmit(r));
            case "/api/userinfo/realnamesubmit": return Locked(() => RealnameSubmit(r));
            // ----- billing (RechargeLayer): always unpaid -----
            case "/sanguo/plat/unified/pay.php": return Locked(() => CreatePayOrder(r));
            case "/orders/recharge/create": return Locked(() => CreateGameOrder(r));
            case "/orders/recharge/pay-by-balance": return Locked(() => PayByBalance(r));
            // ----- money log (MoneyLogLayer) -----
            case "/game/moneylog/getmoneyloglist": return Locked(() => MoneyLogList(r));
            // ----- test-only: nothing in the client calls these -----
            case "/stand-in/paid": return Locked(() => SetPaid(r));
            case "/stand-in/order": return Locked(() => { var o = FindOrder(F(r, "order")); return o == null ? Json(Fail("no such order"), 404) : Json(o); });
            case "/stand-in/gm-reply": return Locked(() => GuestBookAddReply(r, 2));
            case "/stand-in/code": return Locked(() => { var a = AccountOf(F(r, "userid")); return Json(new { old = a.OldCode, @new = a.NewCode, target = a.NewTarget }); });
            case "/stand-in/moneylog": return Locked(() => AddMoneyLog(r));
        }
        // Only GET reaches the notice files. HEAD gets the JSON 404 here, unlike HTTP/1.1, which
        // expects any general-purpose server to answer HEAD as it answers GET, minus the body.
        return r.Method == "GET" ? NoticeFile(r.Path) : Json(Fail("not found"), 404);
    }

    static Response Locked(Func<Response> f) { lock (gate) return f(); }

    // ---------- guest book ----------
    static Response GuestBookAdd(Request r)
    {
        string content = F(r, "Content").Trim();
        if (content.Length == 0) return Json(Fail("请先输入内容", -2));
        int.TryParse(F(r, "GMode"), out int gmode);
        store.GuestBook.Add(new GuestBookEntry
        {
            IDNum = store.NextId++, UserId = F(r, "UserId"), RoleId = F(r, "RoleId"), NickName = F(r, "NickName"), Title = F(r, "Title"),
            Content = content, GMode = gmode, PubTime = DateTime.Now.Ticks, State = 1,
        });
        Save();
        return Json(Ok());
    }

    static IEnumerable<GuestBookEntry> MessagesOf(Request r, string modeKey)
    {
        int.TryParse(F(r, modeKey), out int gmode);
        return store.GuestBook.Where(g => g.UserId == F(r, "UserId") && g.RoleId == F(r, "RoleId") && (gmode == 0 || g.GMode == gmode));
    }

    static Response GuestBookList(Request r) =>
        Json(new { list = MessagesOf(r, r.Form.ContainsKey("GMode1") ? "GMode1" : "GMode").OrderByDescending(g => g.PubTime).Select(g => new { g.IDNum, g.Content, g.PubTime, g.State }).ToList() });

    static Response GuestBookCount(Request r)
    {
        var mine = MessagesOf(r, "GMode").ToList();
        return Json(new { CountState1 = mine.Count(g => g.State == 1), CountState2 = mine.Count(g => g.State == 2), CountState3 = mine.Count(g => g.State == 3) });
    }

    /// <summary>The thread: the message itself (said by the player), then its replies; reading it marks a GM reply as read.</summary>
    static Response GuestBookReplyList(Request r)
    {
        int.TryParse(F(r, "GuestBookId"), out int id);
        var g = store.GuestBook.FirstOrDefault(x => x.IDNum == id);
        if (g == null) return Json(new { list = new List<Reply>() });
        if (g.State == 2) { g.State = 3; Save(); }
        var list = new List<Reply> { new Reply { Sayer = 1, ReplyContent = g.Content, CreateTime = g.PubTime } };
        list.AddRange(g.Replies);
        return Json(new { list });
    }

    /// <summary>Sayer 1: the player's reply (the client); Sayer 2: a GM's reply (test-only /stand-in/gm-reply).</summary>
    static Response GuestBookAddReply(Request r, byte sayer)
    {
        int.TryParse(F(r, "GuestBookId"), out int id);
        var g = store.GuestBook.FirstOrDefault(x => x.IDNum == id);
        if (g == null) return Json(Fail("留言不存在"));
        string content = F(r, "ReplyContent").Trim();
        if (content.Length == 0) return Json(Fail("请先输入内容", -2));
        g.Replies.Add(new Reply { Sayer = sayer, ReplyContent = content, CreateTime = DateTime.Now.Ticks });
        g.State = sayer == 1 ? (byte)1 : (byte)2;
        Save();
        return Json(Ok());
    }

    // ---------- reports ----------
    static Response SubmitReport(Request r)
    {
        JsonElement report;
        try { report = JsonDocument.Parse(r.Body).RootElement.Clone(); }
        catch (JsonException) { return Json(Fail("bad report", -3), 400); }
        store.Reports.Add(report);
        Save();
        return Json(Ok());
    }

    // ---------- sign-in service ----------
    static Response BindInfo(Request r)
    {
        var a = AccountOf(F(r, "userid"));
        return Json(new { issucceed = true, error = "", phone = a.Phone, mail = a.Mail, wechat = a.Wechat });
    }

    static string NewCode(string userid, string to)
    {
        string code = random.Next(100000, 1000000).ToString();
        Console.WriteLine("verification code for user " + userid + " (" + to + "): " + code);
        return code;
    }

    static Response SendCodeOld(Request r)
    {
        var a = AccountOf(F(r, "userid"));
        bool sms = F(r, "isSms").Equals("true", StringComparison.OrdinalIgnoreCase);
        a.OldCode = NewCode(F(r, "userid"), sms ? "phone " + a.Phone : "mail " + a.Mail);
        a.Verified = false;
        Save();
        return Json(Ok());
    }

    static Response CheckCodeOld(Request r)
    {
        var a = AccountOf(F(r, "userid"));
        if (a.OldCode == null || a.OldCode != F(r, "verCode")) return Json(Fail("验证码错误"));
        a.OldCode = null;
        a.Verified = true;
        Save();
        return Json(Ok());
    }

    static Response SendCodeNew(Request r)
    {
        var a = AccountOf(F(r, "userId"));
        string target = F(r, "strNew").Trim();
        if (target.Length == 0) return Json(Fail(F(r, "type") == "1" ? "请输入手机号" : "请输入邮箱"));
        a.NewTarget = target;
        a.NewCode = NewCode(F(r, "userId"), target);
        Save();
        return Json(Ok());
    }

    /// <summary>type 1 phone, 2 mail (code empty: release), 3 wechat release, 4 bank password (code = its md5). Needs a checked old code.</summary>
    static Response BindSubmit(Request r)
    {
        var a = AccountOf(F(r, "userid"));
        if (!a.Verified) return Json(Fail("请先完成身份验证"));
        string type = F(r, "type"), code = F(r, "code");
        if (type == "1" || type == "2")
        {
            string value = "";
            if (code.Length > 0)
            {
                if (a.NewCode == null || a.NewCode != code) return Json(Fail("验证码错误"));
                value = a.NewTarget;
            }
            if (type == "1") a.Phone = value; else a.Mail = value;
            a.NewCode = a.NewTarget = null;
        }
        else if (type == "3") a.Wechat = false;
        else if (type == "4" && code.Length > 0) a.BankPass = code;
        else return Json(Fail("参数错误"));
        a.Verified = false;
        Save();
        return Json(Ok());
    }

    /// <summary>Stores the name and ID number ("-", "-" removes them); error carries the site's date, from which the client works out the age.</summary>
    static Response RealnameSubmit(Request r)
    {
        string fullname = F(r, "fullname").Trim(), idno = F(r, "idno").Trim();
        if (fullname.Length == 0 || idno.Length == 0) return Json(Fail("实名信息不完整"));
        var a = AccountOf(F(r, "userid"));
        bool remove = idno == "-";
        a.Fullname = remove ? null : fullname;
        a.Idno = remove ? null : idno;
        a.RealnameTime = remove ? 0 : DateTime.Now.Ticks;
        Save();
        return Json(new { issucceed = true, error = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
    }

    // ---------- billing ----------
    static Order FindOrder(string id) => string.IsNullOrEmpty(id) ? null : store.Orders.FirstOrDefault(o => o.OrderID == id || o.OutTradeNo == id);

    /// <summary>server_website + sanguo/plat/unified/pay.php: creates an order for produceID diamonds, unpaid.</summary>
    static Response CreatePayOrder(Request r)
    {
        if (!int.TryParse(F(r, "produceID"), out int diamonds) || diamonds <= 0 || F(r, "sdkuserID").Length == 0)
            return Json(new { state = 1, data = "", msg = "订单参数错误" });
        long no = store.Orders.Count + 1;
        var o = new Order
        {
            OrderID = DateTime.Now.ToString("yyyyMMddHHmmss") + no.ToString("D6"), OrderNo = no,
            UserId = F(r, "sdkuserID"), RoleId = F(r, "roleID"), ServerId = F(r, "serverID"), ChannelId = F(r, "channelID"),
            Diamonds = diamonds, Amount = Math.Round(diamonds * 0.1, 1), Created = DateTime.Now.Ticks,
        };
        store.Orders.Add(o);
        Save();
        return Json(new { state = 0, data = new { extension = "", user_id = o.UserId, orderID = o.OrderID, payCode = diamonds.ToString() }, msg = "" });
    }

    /// <summary>official_website + orders/Recharge/create: a payment request for an order; the order stays unpaid.</summary>
    static Response CreateGameOrder(Request r)
    {
        JsonElement req;
        try { req = JsonDocument.Parse(r.Body).RootElement; }
        catch (JsonException) { return Json(new { Success = false, Message = "请求格式错误" }, 400); }
        var o = FindOrder(req.TryGetProperty("SenderOrderId", out var s) && s.ValueKind == JsonValueKind.String ? s.GetString() : null);
        if (o == null) return Json(new { Success = false, Message = "订单不存在" }, 400);
        if (o.Status == "paid") return Json(new { Success = false, Message = "订单已支付" }, 400);
        o.PayChannel = req.TryGetProperty("PayChannel", out var pc) && pc.ValueKind == JsonValueKind.String ? pc.GetString() : "";
        if (req.TryGetProperty("Amount", out var amount) && amount.ValueKind == JsonValueKind.Number) o.Amount = amount.GetDouble();
        o.OutTradeNo ??= "T" + o.OrderID;
        Save();
        return Json(new
        {
            Success = true, Message = "", o.OutTradeNo, OrderId = o.OrderNo, PayUrl = "", PrepayId = "", WxAppId = "",
            NonceStr = "", Timestamp = "", PaySign = "", Package = "", AlipayOrderString = "",
        });
    }

    /// <summary>Balance payment: the stand-in's accounts hold no balance, so the order stays unpaid (unless a test marked it paid).</summary>
    static Response PayByBalance(Request r)
    {
        var o = FindOrder(F(r, "SenderOrderId"));
        if (o == null) return Json(new { issucceed = false, error = "订单不存在" });
        if (o.Status == "paid") return Json(new { issucceed = true, error = "订单已支付" });
        return Json(new { issucceed = false, error = "余额不足，订单未支付" });
    }

    static Response SetPaid(Request r)
    {
        var o = FindOrder(F(r, "order"));
        if (o == null) return Json(Fail("no such order"), 404);
        o.Status = r.Form.TryGetValue("status", out var s) && s.Length > 0 ? s : "paid";
        Save();
        return Json(o);
    }

    // ---------- money log ----------
    static Response MoneyLogList(Request r) =>
        Json(new { list = store.MoneyLogs.Where(m => m.UserId == F(r, "UserId") && m.RoleId == F(r, "RoleId")).OrderByDescending(m => m.LogTime)
            .Select(m => new { m.MoneyType, m.Change, m.LogTime }).ToList() });

    static Response AddMoneyLog(Request r)
    {
        byte.TryParse(F(r, "MoneyType"), out byte type);
        long.TryParse(F(r, "Change"), out long change);
        store.MoneyLogs.Add(new MoneyLog { UserId = F(r, "UserId"), RoleId = F(r, "RoleId"), MoneyType = type, Change = change, LogTime = DateTime.Now.Ticks });
        Save();
        return Json(Ok());
    }

    // ---------- notices ----------
    static Response NoticeFile(string path)
    {
        string full = Path.GetFullPath(Path.Combine(noticesDir, path.TrimStart('/')));
        if (!full.StartsWith(noticesDir + Path.DirectorySeparatorChar) || !File.Exists(full))
            return new Response { Code = 404, Type = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes("not found") };
        return new Response { Type = "text/plain; charset=utf-8", Body = File.ReadAllBytes(full) };
    }
}
