// Stand-in for the app's back end (www.home-b.example/api, www.velvefen.example/api, the resource
// hosts), written from the callers in src/. The app reaches it through http_proxy, so requests come
// in proxy form and are dispatched on the URL's path alone. The catalogue lives in memory, seeded from
// data.json; the accounts and tokens are seeded from users.json and kept in the state file (--state), which is
// written on each change and read at the start, so a restart keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

int port = 8765;
string dataDir = AppContext.BaseDirectory, stateFile = null;
for (int i = 0; i + 1 < args.Length; i++)
{
    if (args[i] == "--port") port = int.Parse(args[++i]);
    else if (args[i] == "--data") dataDir = args[++i];
    else if (args[i] == "--state") stateFile = args[++i];
}
// The accounts come from users.json beside data.json, or the one the server ships with.
string usersFile = Path.Combine(File.Exists(Path.Combine(dataDir, "users.json")) ? dataDir : AppContext.BaseDirectory, "users.json");
var back = new Backend(JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "data.json"))).AsObject(), JsonNode.Parse(File.ReadAllText(usersFile)).AsArray(), stateFile);

var builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
var app = builder.Build();
app.Use(async (ctx, next) =>
{
    Console.WriteLine(ctx.Request.Method + " " + ctx.Request.Path);
    try { await next(); }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e);
        ctx.Response.StatusCode = 500;
    }
});

string Q(HttpRequest r, string key) => r.Query[key].ToString();
IResult Json(Func<JsonObject> f)
{
    string text;
    lock (back) text = f().ToJsonString(Backend.JsonOut);
    return Results.Content(text, "application/json; charset=utf-8");
}
async System.Threading.Tasks.Task<string> Body(HttpRequest r) => await new StreamReader(r.Body).ReadToEndAsync();

app.MapPost("/api/tables/list", async (HttpRequest r) => { var b = await Body(r); return Json(() => back.Tables(b)); });
app.MapGet("/api/sms/sendcode", (HttpRequest r) => Json(() => back.SendCode(Q(r, "mobile"))));
app.MapGet("/api/user/register", (HttpRequest r) => Json(() => back.Register(Q(r, "user_name"), Q(r, "password"), Q(r, "user_type"), Q(r, "verify"))));
app.MapGet("/api/user/LoginFast", (HttpRequest r) => Json(() => back.LoginFast(Q(r, "user_name"), Q(r, "verify"))));
app.MapGet("/api/user/login", (HttpRequest r) => Json(() => back.Login(Q(r, "user_name"), Q(r, "password"))));
app.MapGet("/api/user/GuestLogin", (HttpRequest r) => Json(() => back.GuestLogin(Q(r, "user_name"))));
app.MapGet("/api/user/ChangePassword", (HttpRequest r) => Json(() => back.ChangePassword(Q(r, "user_name"), Q(r, "new_password"), Q(r, "confirm_password"), Q(r, "verify"))));
app.MapGet("/api/share/Add", (HttpRequest r) => Json(() => back.ShareAdd(r.Headers["jh_token"].ToString(), Q(r, "object_id"), Q(r, "type"), Q(r, "mobile"))));
app.MapPost("/api/sample/add", async (HttpRequest r) => { var b = await Body(r); return Json(() => back.SampleAdd(b)); });
app.MapGet("/api/sample/delete", (HttpRequest r) => Json(() => back.SampleDelete(r.Headers["jh_token"].ToString(), Q(r, "ids"))));
app.MapGet("/api/goods/qr/id/{id:int}", (HttpRequest r, int id) =>
{
    bool known;
    lock (back) known = back.Row("goods", "goods_id", id) != null;
    return known ? Results.Bytes(Backend.Png(r.Path), "image/png") : Results.NotFound();
});
// Catalogue files: images get a small PNG; a goods or sample room model URL a plain bundle built from
// its row (Backend.Model); any other file an empty placeholder body.
app.MapGet("/uploads/{**file}", (HttpRequest r, string file) =>
{
    if (Backend.IsImage(file)) return Results.Bytes(Backend.Png(r.Path), "image/png");
    string model;
    lock (back) model = back.Model(r.Path);
    return Results.Bytes(model == null ? Array.Empty<byte>() : Encoding.UTF8.GetBytes(model), "application/octet-stream");
});
// Bundle update files under UrlUtil.SERVER_RES: a version json that lists no changed bundles.
app.MapGet("/down/appRes/appUpdate/demoapp/demoapp_test/res/{**file}", (string file) => file.EndsWith(".json")
    ? Json(() => back.BundleUpdate)
    : Results.Bytes(Array.Empty<byte>(), "application/octet-stream"));
app.MapFallback(() => Results.NotFound());

await app.StartAsync();
Console.WriteLine("listening on " + app.Urls.First());
await app.WaitForShutdownAsync();

class User
{
    public int Id, Type, CompanyId;
    public string Name, Salt = "", Hash = "", Nick = "", HeadPic = "", LastLogin = "";
    public long AddTime;
}

/// <summary>The back end's state and calls; every method runs under the caller's lock.</summary>
class Backend
{
    public static readonly JsonSerializerOptions JsonOut = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    const int GuestType = 200;
    readonly Dictionary<string, List<JsonObject>> tables = new();
    readonly Dictionary<string, User> users = new();
    readonly Dictionary<string, User> tokens = new();
    readonly Dictionary<string, (string code, DateTime until)> codes = new();
    readonly List<string> shares = new();
    public readonly JsonObject BundleUpdate;
    readonly string stateFile;
    static readonly JsonSerializerOptions StateJson = new() { IncludeFields = true };
    record State(List<User> Users, Dictionary<string, string> Tokens);

    public Backend(JsonObject data, JsonArray userRows, string stateFile)
    {
        foreach (var t in data["tables"].AsObject())
            tables[t.Key] = t.Value.AsArray().Select(n => n.AsObject()).ToList();
        BundleUpdate = data["bundle_update"].AsObject();
        this.stateFile = stateFile;
        if (stateFile != null && File.Exists(stateFile))
        {
            var state = JsonSerializer.Deserialize<State>(File.ReadAllText(stateFile), StateJson);
            foreach (var u in state.Users) users[u.Name] = u;
            foreach (var t in state.Tokens) tokens[t.Key] = users[t.Value];
            return;
        }
        foreach (var u in userRows)
        {
            var user = new User
            {
                Id = (int)u["id"], Name = (string)u["user_name"], Type = (int)u["user_type"],
                CompanyId = (int)u["company_id"], Nick = (string)u["nickname"], HeadPic = (string)u["headpic"],
                AddTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
            };
            SetPassword(user, (string)u["password"]);
            users[user.Name] = user;
        }
    }

    /// <summary>Writes the accounts and tokens to the state file, if there is one.</summary>
    void Save()
    {
        if (stateFile == null) return;
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(stateFile)));
        var state = new State(users.Values.ToList(), tokens.ToDictionary(t => t.Key, t => t.Value.Name));
        File.WriteAllText(stateFile, JsonSerializer.Serialize(state, StateJson));
    }

    static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    static JsonObject Ack(int code, string msg, JsonNode data = null) => new() { ["code"] = code, ["msg"] = msg, ["data"] = data };
    static JsonObject Ok(JsonNode data = null) => Ack(200, "success", data);

    /// <summary>A row as the app reads it: without the server's update_time.</summary>
    static JsonObject Out(JsonObject row)
    {
        var o = row.DeepClone().AsObject();
        o.Remove("update_time");
        return o;
    }

    public JsonObject Row(string table, string key, int id) =>
        tables.TryGetValue(table, out var rows) ? rows.FirstOrDefault(r => (int)r[key] == id) : null;

    int NextId(string table, string key) => tables[table].Select(r => (int)r[key]).DefaultIfEmpty(0).Max() + 1;

    /// <summary>
    /// The sync call: each table asks with the time (ms) of the app's last successful sync, and
    /// gets the rows changed after it.
    /// </summary>
    public JsonObject Tables(string body)
    {
        JsonNode req;
        try { req = JsonNode.Parse(body); }
        catch (JsonException) { return Ack(400, "bad request body"); }
        if (req?["tables"] is not JsonArray asked) return Ack(400, "no tables");
        var data = new JsonObject();
        var sent = new List<string>();
        foreach (var t in asked)
        {
            string name = (string)t?["name"];
            if (name == null) continue;
            long since = (long?)t["version"] ?? 0;
            var rows = tables.TryGetValue(name, out var list) ? list : new List<JsonObject>();
            var newer = rows.Where(r => (long)r["update_time"] > since).Select(r => (JsonNode)Out(r)).ToArray();
            data[name] = new JsonArray(newer);
            sent.Add(name + " since " + since + ": " + newer.Length);
        }
        Console.WriteLine("tables sent: " + string.Join(", ", sent));
        return Ok(data);
    }

    public JsonObject SendCode(string mobile)
    {
        if (mobile.Length != 11 || !mobile.All(char.IsAsciiDigit) || mobile[0] != '1') return Ack(400, "手机号格式错误");
        string code = RandomNumberGenerator.GetInt32(100000).ToString("D5");
        codes[mobile] = (code, DateTime.UtcNow.AddMinutes(5));
        Console.WriteLine("SMS to " + mobile + ": verification code " + code);
        return Ok();
    }

    /// <summary>Checks and uses up the SMS code sent to mobile.</summary>
    bool TakeCode(string mobile, string code)
    {
        if (!codes.TryGetValue(mobile, out var c) || c.code != code || c.until < DateTime.UtcNow) return false;
        codes.Remove(mobile);
        return true;
    }

    static void SetPassword(User u, string password)
    {
        u.Salt = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
        u.Hash = HashOf(u.Salt, password);
    }

    static string HashOf(string salt, string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + password)));

    User Create(string name, int type)
    {
        var u = new User
        {
            Id = users.Values.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, Name = name, Type = type,
            Nick = name, AddTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
        };
        users[name] = u;
        return u;
    }

    /// <summary>Issues a token and replies in JH_HttpIf.UserAckData's shape.</summary>
    JsonObject LoggedIn(User u)
    {
        string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        tokens[token] = u;
        u.LastLogin = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        Save();
        var member = new JsonObject
        {
            ["member_list_id"] = u.Id, ["member_list_username"] = u.Name, ["member_list_pwd"] = u.Hash,
            ["member_list_nickName"] = u.Nick, ["member_list_salt"] = u.Salt, ["member_list_groupid"] = 1,
            ["member_list_realname"] = "", ["member_list_province"] = 0, ["member_list_city"] = 0,
            ["member_list_town"] = 0, ["member_list_email"] = "", ["member_list_open"] = 1,
            ["member_list_addtime"] = u.AddTime, ["member_list_from"] = "app", ["user_status"] = 1,
            ["member_list_sex"] = 0, ["member_list_headpic"] = u.HeadPic, ["last_login_ip"] = "127.0.0.1",
            ["member_list_tel"] = u.Type == GuestType ? "" : u.Name, ["last_login_time"] = u.LastLogin,
            ["user_type"] = u.Type, ["company_id"] = u.CompanyId
        };
        var community = new JsonArray(tables.GetValueOrDefault("community", new()).Select(r => (JsonNode)Out(r)).ToArray());
        return Ok(new JsonObject { ["token"] = token, ["member"] = member, ["community"] = community });
    }

    public JsonObject Register(string name, string password, string type, string verify)
    {
        if (name == "" || password == "") return Ack(400, "用户名或密码为空");
        if (users.ContainsKey(name)) return Ack(400, "该手机号已注册");
        if (!TakeCode(name, verify)) return Ack(400, "验证码错误");
        var u = Create(name, int.TryParse(type, out int t) ? t : 2);
        SetPassword(u, password);
        return LoggedIn(u);
    }

    /// <summary>Signs in by SMS code; an unknown number is registered on the way.</summary>
    public JsonObject LoginFast(string name, string verify)
    {
        if (!TakeCode(name, verify)) return Ack(400, "验证码错误");
        if (!users.TryGetValue(name, out var u) || u.Type == GuestType) u = Create(name, 2);
        return LoggedIn(u);
    }

    public JsonObject Login(string name, string password)
    {
        if (!users.TryGetValue(name, out var u) || u.Type == GuestType || u.Hash == "" || HashOf(u.Salt, password) != u.Hash)
            return Ack(400, "用户名或密码错误");
        return LoggedIn(u);
    }

    public JsonObject GuestLogin(string name)
    {
        if (name == "") return Ack(400, "用户名为空");
        if (!users.TryGetValue(name, out var u)) u = Create(name, GuestType);
        else if (u.Type != GuestType) return Ack(400, "该用户不是游客");
        return LoggedIn(u);
    }

    public JsonObject ChangePassword(string name, string password, string confirm, string verify)
    {
        if (!users.TryGetValue(name, out var u) || u.Type == GuestType) return Ack(400, "用户不存在");
        if (password == "" || password != confirm) return Ack(400, "两次密码输入不同");
        if (!TakeCode(name, verify)) return Ack(400, "验证码错误");
        SetPassword(u, password);
        Save();
        return Ok();
    }

    /// <summary>Shares a sample with a phone number; the reply's data is the share's id.</summary>
    public JsonObject ShareAdd(string token, string objectId, string type, string mobile)
    {
        if (!tokens.TryGetValue(token, out var u)) return Ack(401, "请先登录");
        var sample = int.TryParse(objectId, out int id) ? Row("sample", "sample_id", id) : null;
        if (sample == null || (int)sample["status"] <= 0) return Ack(400, "样板间不存在");
        if (mobile == "") return Ack(400, "手机号为空");
        shares.Add(objectId);
        Console.WriteLine("share of sample " + id + " (type " + type + ") by " + u.Name + " to " + mobile);
        return Ack(200, "success", shares.Count.ToString());
    }

    /// <summary>
    /// Saves a user's design (JH_HttpIf.DiySampleAdd.PostData). A room of the user's own sample is
    /// updated in place; anything else is saved as a new sample of the user's with one new room
    /// copied from the room it started from.
    /// </summary>
    public JsonObject SampleAdd(string body)
    {
        JsonNode p;
        try { p = JsonNode.Parse(body); }
        catch (JsonException) { return Ack(400, "bad request body"); }
        if (p == null || !tokens.TryGetValue((string)p["token"] ?? "", out var u) || u.Type == GuestType) return Ack(401, "请先登录");
        long now = Now;
        var room = Row("sample_room", "sample_room_id", (int?)p["id"] ?? 0);
        var sample = room == null ? null : Row("sample", "sample_id", (int)room["sample_id"]);
        if (sample == null || (int)sample["member_id"] != u.Id)
        {
            var from = Row("sample", "sample_id", (int?)p["sample_id"] ?? 0);
            int sampleId = NextId("sample", "sample_id");
            sample = from != null ? from.DeepClone().AsObject() : new JsonObject { ["status"] = 1, ["version"] = 0 };
            sample["sample_id"] = sampleId;
            sample["uuid"] = "sample-" + sampleId;
            sample["member_id"] = u.Id;
            sample["is_draw"] = true;
            sample["isSelf"] = "1";
            sample["boutique"] = 0;
            sample["org_sample_id"] = (int?)p["orgSampleId"] ?? 0;
            tables["sample"].Add(sample);
            int roomId = NextId("sample_room", "sample_room_id");
            var copy = room != null ? room.DeepClone().AsObject() : new JsonObject { ["status"] = 1, ["version"] = 0 };
            copy["sample_room_id"] = roomId;
            copy["uuid"] = "room-" + roomId;
            copy["sample_id"] = sampleId;
            copy["is_mine"] = 1;
            copy["source_parent_id"] = room != null ? (int)room["sample_room_id"] : 0;
            tables["sample_room"].Add(copy);
            room = copy;
        }
        string name = (string)p["name"];
        if (!string.IsNullOrEmpty(name))
        {
            sample["name"] = name;
            room["name"] = name;
        }
        room["images"] = (string)p["images"] ?? "";
        room["goods_config"] = (string)p["goods_config"] ?? "";
        room["scene_config"] = (string)p["scene_config"] ?? "";
        foreach (var r in new[] { sample, room })
        {
            r["version"] = ((int?)r["version"] ?? 0) + 1;
            r["update_time"] = now;
        }
        int sid = (int)sample["sample_id"];
        var rooms = tables["sample_room"].Where(r => (int)r["sample_id"] == sid && (int)r["status"] > 0).Select(r => (JsonNode)Out(r)).ToArray();
        return Ok(new JsonObject { ["sample"] = Out(sample), ["sample_room"] = new JsonArray(rooms) });
    }

    /// <summary>Deletes the user's own samples (ids comma separated) by setting status 0, so the next sync carries it.</summary>
    public JsonObject SampleDelete(string token, string ids)
    {
        if (!tokens.TryGetValue(token, out var u)) return Ack(401, "请先登录");
        var list = ids.Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(s => int.TryParse(s, out int id) ? Row("sample", "sample_id", id) : null).ToList();
        if (list.Count == 0 || list.Any(s => s == null || (int)s["member_id"] != u.Id)) return Ack(400, "样板间不存在");
        long now = Now;
        foreach (var s in list)
        {
            int sid = (int)s["sample_id"];
            foreach (var r in tables["sample_room"].Where(r => (int)r["sample_id"] == sid).Append(s))
            {
                r["status"] = 0;
                r["update_time"] = now;
            }
        }
        return Ok();
    }

    /// <summary>
    /// The model bundle (plain asset format, see stubs/Unity/AssetBundle/AssetBundle.cs) of the goods or
    /// sample room whose source URL has this path, or null. A goods is one prefab: a blank box of its
    /// length x height x width (mm, as metres) standing on the origin, with a BoxCollider on the root. A
    /// sample room is a scene named after its scene_name: a floor, four walls and a top as boxes, and a door.
    /// </summary>
    public string Model(string path)
    {
        bool Named(JsonObject row) => new[] { "source_url_android", "source_url_ios" }
            .Any(k => ((string)row[k] ?? "").EndsWith(path, StringComparison.Ordinal));
        string F(double v) => v.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
        string file = path.Substring(path.LastIndexOf('/') + 1);
        var goods = tables["goods"].FirstOrDefault(Named);
        if (goods != null)
        {
            double l = (int)goods["length"] / 1000.0, h = (int)goods["height"] / 1000.0, w = (int)goods["width"] / 1000.0;
            // The prefab comes first: the app hands on the bundle's first asset.
            return $"bundle {file}\nprefab goods_{goods["goods_id"]} UnityEngine.BoxCollider\n"
                + $"  field UnityEngine.BoxCollider.size {F(l)},{F(h)},{F(w)}\n  field UnityEngine.BoxCollider.center 0,{F(h / 2)},0\n"
                + $"  child box UnityEngine.MeshFilter UnityEngine.MeshRenderer\n    position 0 {F(h / 2)} 0\n    scale {F(l)} {F(h)} {F(w)}\n"
                + "    field UnityEngine.MeshFilter.sharedMesh box\n    field UnityEngine.MeshRenderer.sharedMaterial blank\nmesh box\nmaterial blank\n";
        }
        var room = tables["sample_room"].FirstOrDefault(Named);
        if (room == null) return null;
        const double x = 6, y = 2.8, z = 5, t = 0.1;
        var parts = new (string name, double px, double py, double pz, double sx, double sy, double sz)[]
        {
            ("floor", 0, -t / 2, 0, x, t, z), ("top", 0, y + t / 2, 0, x, t, z),
            ("wall_n", 0, y / 2, z / 2 + t / 2, x, y, t), ("wall_s", 0, y / 2, -z / 2 - t / 2, x, y, t),
            ("wall_e", x / 2 + t / 2, y / 2, 0, t, y, z), ("wall_w", -x / 2 - t / 2, y / 2, 0, t, y, z),
        };
        var text = new StringBuilder($"bundle {file}\nmesh box\nmaterial blank\nscene {room["scene_name"]}\n  child {room["scene_name"]}\n");
        foreach (var p in parts)
            text.Append($"    child {p.name} UnityEngine.MeshFilter UnityEngine.MeshRenderer UnityEngine.BoxCollider\n")
                .Append($"      position {F(p.px)} {F(p.py)} {F(p.pz)}\n      scale {F(p.sx)} {F(p.sy)} {F(p.sz)}\n")
                .Append("      field UnityEngine.MeshFilter.sharedMesh box\n      field UnityEngine.MeshRenderer.sharedMaterial blank\n");
        // A door in the north wall, as the editor wires one: a trigger that opens it (DragRotator3D's
        // Animator "open") while the walker, facing along it, is within half a metre of the wall.
        text.Append($"    child door DragRotator3D UnityEngine.Animator UnityEngine.BoxCollider\n      position 0 0 {F(z / 2 + t / 2)}\n")
            .Append("      field UnityEngine.BoxCollider.isTrigger true\n      field UnityEngine.BoxCollider.size 1,2.1,1\n")
            .Append("      field UnityEngine.BoxCollider.center 0,1.05,0\n      field DragRotator3D.animator door\n");
        foreach (var unwired in new[] { "highLight", "lenTxtMesh", "heightTxtMesh", "widthTxtMesh" })
            text.Append($"      empty DragRotator3D.{unwired}\n");
        return text.ToString();
    }

    public static bool IsImage(string file) =>
        file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase)
        || file.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase);

    /// <summary>An 8x8 PNG of one colour picked from key, so different images differ.</summary>
    public static byte[] Png(string key)
    {
        const int size = 8;
        uint h = 2166136261;
        foreach (char c in key) h = (h ^ c) * 16777619;
        var pixels = new byte[size * size * 3];
        for (int i = 0; i < pixels.Length; i++) pixels[i] = (byte)(h >> (8 * (i % 3)));
        var png = new MemoryStream();
        new StbImageWriteSharp.ImageWriter().WritePng(pixels, size, size, StbImageWriteSharp.ColorComponents.RedGreenBlue, png);
        return png.ToArray();
    }
}
