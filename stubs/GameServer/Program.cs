// Stand-in for the game's own server (the API that src/Server.cs posts msgpack to, and the CDN
// files that the title and download code read). It keeps one player in memory and answers with
// the shapes the Response classes read; it does not follow the game's real rules.
// Start: dotnet run --project stubs/GameServer -- [port]   (port 18080 by default)
using System.Collections;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using ICSharpCode.SharpZipLib.Zip;
using MsgPack;

static partial class GameServer
{
    // ClientInfo.MasterPassword: the client unzips the masters with it.
    const string MasterPassword = "MASTER_PASSWORD_PLACEHOLDER";

    static readonly string Dir = AppContext.BaseDirectory;
    static readonly ObjectPacker Packer = new ObjectPacker(true);
    static readonly object Lock = new object();
    static Dictionary<string, object> Masters, PeriodMasters;
    static byte[] MastersZip, PeriodMastersZip;
    static readonly Dictionary<string, byte[]> Assets = new Dictionary<string, byte[]>();
    static byte[] ContentsCsvZip, Body;

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
        var json = JsonDocument.Parse(File.ReadAllText(Path.Combine(Dir, "masters.json"))).RootElement;
        Masters = (Dictionary<string, object>)FromJson(json.GetProperty("masters"));
        PeriodMasters = (Dictionary<string, object>)FromJson(json.GetProperty("period_masters"));
        MastersZip = ZipOne("masters", Packer.Pack(Masters), MasterPassword);
        PeriodMastersZip = ZipOne("period_masters", Packer.Pack(PeriodMasters), MasterPassword);
        // The packages served: those contents.txt lists (in contents.csv) and the bootstrap ones.
        string[] listed = File.ReadAllLines(Path.Combine(Dir, "cdn", "contents.txt"));
        var bootstrap = JsonDocument.Parse(File.ReadAllText(Path.Combine(Dir, "cdn", "Bootstrap", "Bootstrap.json"))).RootElement
            .GetProperty("download_list").EnumerateArray().Select(e => e[2].GetString());
        var csv = new StringBuilder();
        foreach (var line in listed.Union(bootstrap))
        {
            foreach (var os in new[] { "_Android.zip", "_iPhone.zip" })
            {
                var zip = Assets[line + os] = Package(line);
                if (listed.Contains(line))
                {
                    csv.AppendFormat("{0}{1},1,{2},{3}\n", line, os, Convert.ToHexString(MD5.HashData(zip)), zip.Length);
                }
            }
        }
        ContentsCsvZip = ZipOne("contents.csv", Encoding.UTF8.GetBytes(csv.ToString()), null);

        var listener = new HttpListener();
        listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        listener.Start();
        Console.WriteLine("game server stand-in listening on http://127.0.0.1:{0}/", port);
        while (true)
        {
            var ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
        }
    }

    static void Serve(HttpListenerContext ctx)
    {
        string path = string.Join("/", ctx.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries));
        byte[] body;
        using (var ms = new MemoryStream())
        {
            ctx.Request.InputStream.CopyTo(ms);
            body = ms.ToArray();
        }
        byte[] answer;
        try
        {
            answer = path.StartsWith("api/") ? CallApi("/" + path, body) : path == "alive" ? Encoding.UTF8.GetBytes("OK") : Cdn(path);
        }
        catch (Exception e)
        {
            Console.WriteLine("{0}: {1}", path, e);
            answer = null;
            ctx.Response.StatusCode = 500;
        }
        if (answer == null && ctx.Response.StatusCode == 200)
        {
            ctx.Response.StatusCode = 404;
        }
        Console.WriteLine("{0} /{1} -> {2}", ctx.Request.HttpMethod, path, ctx.Response.StatusCode);
        if (answer != null)
        {
            ctx.Response.OutputStream.Write(answer, 0, answer.Length);
        }
        ctx.Response.Close();
    }

    #region API envelope
    class ApiError : Exception
    {
        public int Code;
        public ApiError(int code, string message) : base(message) { Code = code; }
    }

    static ApiError Fail(int code, string message)
    {
        return new ApiError(code, message);
    }

    static byte[] CallApi(string path, byte[] body)
    {
        Func<IDictionary, object> handler;
        if (!Api.TryGetValue(path, out handler))
        {
            return null;
        }
        var req = Packer.Unpack<Dictionary<string, object>>(body);
        object data = null;
        int status = 1, code = 0;
        string message = null;
        lock (Lock)
        {
            Body = body;
            try
            {
                if (req.ContainsKey("signature") && (Token == null || !SignatureMatches(body, (string)req["signature"])))
                {
                    throw Fail(401, "unknown user token");
                }
                if (User != null)
                {
                    RecoverStamina();
                }
                data = handler(req.GetValueOrDefault("data") as IDictionary ?? new Dictionary<object, object>());
            }
            catch (ApiError e)
            {
                status = 0;
                code = e.Code;
                message = e.Message;
            }
        }
        return Packer.Pack(D(
            "head", D("status", status, "error_code", code, "message", message, "server_time", Now(),
                "version", D("client_version", req.GetValueOrDefault("client_version"), "asset_version", "1",
                    "master_version", Masters["version"], "period_master_version", PeriodMasters["version"])),
            "data", data));
    }

    // APIRequestWithSign: md5 hex of the request packed without its "signature" entry, then the token.
    static bool SignatureMatches(byte[] body, string signature)
    {
        byte[] key = Packer.Pack("signature"), value = Packer.Pack(signature);
        int at = body.AsSpan().IndexOf(key);
        if (at < 0)
        {
            return false;
        }
        var rest = new MemoryStream();
        int count = body[0] == 0xde ? (body[1] << 8 | body[2]) : body[0] & 0x0f;
        rest.Write(body[0] == 0xde ? new byte[] { 0xde, (byte)((count - 1) >> 8), (byte)(count - 1) } : new[] { (byte)(body[0] - 1) });
        int head = body[0] == 0xde ? 3 : 1, skip = at + key.Length + value.Length;
        rest.Write(body, head, at - head);
        rest.Write(body, skip, body.Length - skip);
        rest.Write(Encoding.UTF8.GetBytes(Token));
        return Convert.ToHexString(MD5.HashData(rest.ToArray())).ToLowerInvariant() == signature;
    }

    static string Now(double addDays = 0)
    {
        return Time(DateTime.Now.AddDays(addDays));
    }

    static string Time(DateTime time)
    {
        return time.ToString("yyyy-MM-dd'T'HH:mm:sszzz");
    }

    static Dictionary<string, object> D(params object[] kv)
    {
        var d = new Dictionary<string, object>();
        for (int i = 0; i < kv.Length; i += 2)
        {
            d[(string)kv[i]] = kv[i + 1];
        }
        return d;
    }

    static int I(IDictionary d, string k) { return d == null || d[k] == null ? 0 : Convert.ToInt32(d[k]); }
    static string S(IDictionary d, string k) { return d == null ? null : d[k] as string; }
    static bool B(IDictionary d, string k) { return d != null && d[k] is bool && (bool)d[k]; }
    static IDictionary M(IDictionary d, string k) { return d == null ? null : d[k] as IDictionary; }
    static object[] A(IDictionary d, string k) { return d == null ? new object[0] : d[k] as object[] ?? new object[0]; }
    static int[] Ints(IDictionary d, string k) { return Array.ConvertAll(A(d, k), Convert.ToInt32); }
    #endregion

    #region masters and CDN
    static object FromJson(JsonElement e)
    {
        switch (e.ValueKind)
        {
        case JsonValueKind.Object:
            return e.EnumerateObject().ToDictionary(p => p.Name, p => FromJson(p.Value));
        case JsonValueKind.Array:
            return e.EnumerateArray().Select(FromJson).ToList();
        case JsonValueKind.String:
            return e.GetString();
        case JsonValueKind.Number:
            return e.GetRawText().Contains('.') ? (object)e.GetDouble() : e.GetInt64();
        case JsonValueKind.True:
        case JsonValueKind.False:
            return e.GetBoolean();
        }
        return null;
    }

    static List<object> Table(string name) { return (List<object>)Masters[name]; }

    static Dictionary<string, object> Row(string table, string code, string key = "code")
    {
        return (Dictionary<string, object>)Table(table).Find(r => ((Dictionary<string, object>)r)[key] as string == code);
    }

    static byte[] ZipOne(string name, byte[] data, string password)
    {
        return Zip(new Dictionary<string, byte[]> { { name, data } }, password);
    }

    static byte[] Zip(Dictionary<string, byte[]> entries, string password)
    {
        var ms = new MemoryStream();
        using (var zip = new ZipOutputStream(ms))
        {
            zip.Password = password;
            foreach (var entry in entries)
            {
                zip.PutNextEntry(new ZipEntry(entry.Key) { DateTime = new DateTime(2016, 1, 1) });
                zip.Write(entry.Value, 0, entry.Value.Length);
                zip.CloseEntry();
            }
        }
        return ms.ToArray();
    }

    // Entries that a package holds beside its own: the texture and fonts that
    // PersistentAssetLoader.GetTutorial loads before the tutorial itself.
    static readonly Dictionary<string, string[]> SharedEntries = new Dictionary<string, string[]>
    {
        { "Tutorial/Bootstrap/tutorial", new[] { "Tutorial", "SoftGothicBold", "Shinmarugo" } },
    };

    // An asset package: an entry named after it, holding the text of cdn/<package>.txt or
    // cdn/<package>.prefab if there is one (the battle text, a view), else of the view that the
    // packages of its folder share (cdn/<folder>.prefab, the nearest folder first), else blank
    // (there is no art); and its shared entries, blank.
    static byte[] Package(string name)
    {
        string file = new[] { name + ".txt", name + ".prefab" }.Concat(Enumerable.Range(1, name.Count(c => c == '/')).Select(n => string.Join("/", name.Split('/').SkipLast(n)) + ".prefab"))
            .Select(f => Path.Combine(Dir, "cdn", f)).FirstOrDefault(File.Exists);
        var entries = new Dictionary<string, byte[]> { { Path.GetFileName(name) + ".unity3d", file != null ? File.ReadAllBytes(file) : new byte[0] } };
        foreach (var shared in SharedEntries.GetValueOrDefault(name, new string[0]))
        {
            entries[shared + ".unity3d"] = new byte[0];
        }
        return Zip(entries, null);
    }

    static byte[] Cdn(string path)
    {
        if (path.StartsWith("cdn/"))
        {
            path = path.Substring(4);
        }
        var parts = path.Split('/');
        if (parts.Length == 3 && parts[0] == "statuses" && parts[2] == "status.json")
        {
            return Encoding.UTF8.GetBytes("{\"client-hash\": \"" + parts[1] + "\", \"server\": {\"status\": 1}}");
        }
        if (path == "contents.csv.zip")
        {
            return ContentsCsvZip;
        }
        if (Assets.ContainsKey(path))
        {
            return Assets[path];
        }
        string file = Path.GetFullPath(Path.Combine(Dir, "cdn", path));
        return file.StartsWith(Path.Combine(Dir, "cdn")) && File.Exists(file) ? File.ReadAllBytes(file) : null;
    }
    #endregion
}
