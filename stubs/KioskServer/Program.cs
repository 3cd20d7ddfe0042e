// Stand-in for the servers the kiosk talks to (they can't be had here), for runs and tests on this
// machine only; it listens on 127.0.0.1. It serves:
//   - the web API under /api (GlobalSetting.EndPointUrl = http://127.0.0.1:5080/api/): login, reader
//     devices and door times, the sync data sets, movements, the schema script, image upload;
//   - the socket host's card call POST /api/anons/anonsCardV2 (GlobalSetting.SocketUrl =
//     http://127.0.0.1:5080) and its hub /prosocket (Bearer token, ?client=<ClientModel json>);
//   - the local kiosk hub /kiosk (SocketLocalKioskUrl);
//   - /files: placeholder images and sounds, and uploaded files;
//   - /operator: openDoor, restartApp, settings sent to the kiosk over the hub, and data-set
//     replacement, so an operator (or a test) can try those paths.
// Its store is seeded from seed.json and keeps what it is sent while it runs.
// Start: dotnet run --project stubs/KioskServer -- [--urls http://127.0.0.1:5080]
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Services.AddSignalR();
builder.Services.AddSingleton<IUserIdProvider, ClientUserIdProvider>();
var store = Store.Load(Path.Combine(builder.Environment.ContentRootPath, "seed.json"));
builder.Services.AddSingleton(store);
var app = builder.Build();
var schemaPath = Path.Combine(builder.Environment.ContentRootPath, "..", "..", "002_KioskWinAppV2", "src", "Business", "Repository", "CreateDbSqlFile_local.sql");

// The web API and the main hub need the token that login issued.
app.Use(async (context, next) =>
{
    var path = context.Request.Path;
    bool open = path.StartsWithSegments("/api/Auth", StringComparison.OrdinalIgnoreCase)
        || !(path.StartsWithSegments("/api") || path.StartsWithSegments("/prosocket"));
    var header = context.Request.Headers.Authorization.ToString();
    var token = header.StartsWith("Bearer ") ? header.Substring(7) : context.Request.Query["access_token"].ToString();
    if (!open && !store.Tokens.ContainsKey(token))
    {
        context.Response.StatusCode = 401;
        return;
    }
    await next();
});

static IResult Ok(object payload, string message = "") => Results.Json(new { success = true, message, payload });
static IResult Fail(string message) => Results.Json(new { success = false, message, payload = (object)null });
string BaseUrl(HttpRequest request) => $"{request.Scheme}://{request.Host}";

app.MapPost("/api/Auth/loginKioskv2", (JsonObject body) =>
{
    var user = store.Clients.FirstOrDefault(c => (string)c["UserName"] == (string)body["username"] && (string)c["Password"] == (string)body["password"]);
    if (user == null)
        return Fail("Kullanıcı adı veya şifre hatalı");
    var token = Guid.NewGuid().ToString("N");
    store.Tokens[token] = (string)user["UserName"];
    var client = Store.Copy(user);
    client.Remove("Password");
    client["Token"] = token;
    client["SchoolCode"] = store.SchoolCode;
    client["SchoolFullName"] = store.SchoolFullName;
    return Ok(client);
});

app.MapGet("/api/Client/Desktop/AllV2", () => Ok(store.Clients.Select(Store.WithoutPassword)));

// Reader devices and their door times.
app.MapGet("/api/client/{clientId:int}/ReaderDevicesV2", (int clientId) =>
    Ok(store.Readers.Where(r => (int?)r["ClientId"] == clientId).ToList()));
app.MapPost("/api/client/ReaderDeviceV2/add", (JsonObject device) =>
{
    lock (store)
    {
        device["Id"] = store.Readers.Select(r => (int)r["Id"]).DefaultIfEmpty().Max() + 1;
        if (device["GuidId"] == null || (string)device["GuidId"] == Guid.Empty.ToString())
            device["GuidId"] = Guid.NewGuid().ToString();
        store.Readers.Add(device);
    }
    return Ok(device);
});
app.MapPut("/api/client/ReaderDeviceV2/update", (JsonObject device) =>
{
    lock (store)
    {
        var index = store.Readers.FindIndex(r => (string)r["GuidId"] == (string)device["GuidId"]);
        if (index < 0)
            return Fail("Okuyucu bulunamadı");
        device["Id"] = store.Readers[index]["Id"]?.DeepClone();
        store.Readers[index] = device;
    }
    return Ok(device);
});
app.MapDelete("/api/client/ReaderDeviceV2/{guid:guid}", (Guid guid) =>
{
    lock (store)
        return store.Readers.RemoveAll(r => (string)r["GuidId"] == guid.ToString()) > 0 ? Ok(guid) : Fail("Okuyucu bulunamadı");
});
// The kiosk sends a reader's whole list of door times; it replaces what the reader had.
app.MapPost("/api/client/ReaderDeviceV2/AddDoorTimes", (List<JsonObject> doorTimes) =>
{
    lock (store)
    {
        var readers = doorTimes.Select(d => (int)d["ReaderDeviceId"]).ToHashSet();
        store.DoorTimes.RemoveAll(d => readers.Contains((int)d["ReaderDeviceId"]));
        foreach (var doorTime in doorTimes)
        {
            doorTime["Id"] = store.DoorTimes.Select(d => (int)d["Id"]).DefaultIfEmpty().Max() + 1;
            store.DoorTimes.Add(doorTime);
        }
    }
    return Ok(doorTimes);
});
app.MapGet("/api/client/ReaderDeviceV2/{guid:guid}/DoorTimeAll", (Guid guid) =>
{
    var reader = store.Readers.FirstOrDefault(r => (string)r["GuidId"] == guid.ToString());
    return reader == null ? Fail("Okuyucu bulunamadı") : Ok(store.DoorTimes.Where(d => (int)d["ReaderDeviceId"] == (int)reader["Id"]).ToList());
});
app.MapDelete("/api/client/ReaderDeviceV2/DoorTime/{id:int}", (int id) =>
{
    lock (store)
        return store.DoorTimes.RemoveAll(d => (int)d["Id"] == id) > 0 ? Ok(id) : Fail("Kapı zamanı bulunamadı");
});

// Sync: the report times, the data sets, and what the kiosk sends back.
app.MapGet("/api/Sync/check-sync", () => Ok(store.ReportTimes.Select(p => new { reportName = p.Key, updateTime = p.Value })));
app.MapGet("/api/sync/Sync-AnnouncemetData", (HttpRequest request) =>
    Ok(store.Sets["students"].Select(s => Store.WithUrls(s, BaseUrl(request)))));
foreach (var (path, set) in new[] { ("Sync-Classroom", "classrooms"), ("Sync-AppSetting", "appSettings"),
    ("Sync-ClassroomAnnouncementTimeIntervals", "classroomAnnouncementTimeIntervals"), ("Sync-Personnels", "personnels"),
    ("Sync-StudentAnnouncementClass", "studentAnnouncementClasses") })
    app.MapGet("/api/sync/" + path, () => Ok(store.Sets[set]));
app.MapGet("/api/sync/Sync-Clients", () => Ok(store.Clients.Select(Store.WithoutPassword)));
app.MapPost("/api/sync/Sync-StudentMovement", (List<JsonObject> movements) => Ok(store.Record(store.Movements, movements)));
app.MapPost("/api/sync/Sync-StudentMovementWithResponse", (List<JsonObject> movements) => Ok(store.Record(store.Movements, movements)));
app.MapPost("/api/sync/Sync-StudentMovementResponse", (List<JsonObject> responses) => Ok(store.Record(store.Responses, responses)));
// The photo's address may arrive before its movement does; it is kept until then.
app.MapPost("/api/sync/Sync-StudentMovementUpdateCapturaImage", (JsonObject body) =>
{
    store.Record(store.Movements, new List<JsonObject> { new() { ["GuidId"] = (string)body["guidId"], ["WebcamImageUrl"] = (string)body["fileUrl"] } });
    return Ok((string)body["guidId"]);
});
app.MapGet("/api/admin/CreateDbSqlFile_local", () => Ok(File.ReadAllText(schemaPath)));

// Image upload (ImageUploader): stores the file and answers its address.
app.MapPost("/api/upload", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var file = form.Files.FirstOrDefault();
    if (file == null)
        return Fail("Dosya yok");
    using var memory = new MemoryStream();
    await file.CopyToAsync(memory);
    var name = Path.GetFileName(file.FileName);
    store.Uploads[name] = memory.ToArray();
    return Ok($"{BaseUrl(request)}/files/uploads/{name}");
}).DisableAntiforgery();
app.MapGet("/files/uploads/{name}", (string name) =>
    store.Uploads.TryGetValue(name, out var bytes) ? Results.File(bytes, "image/jpeg") : Results.NotFound());
app.MapGet("/files/{name}", (string name) => name.EndsWith(".wav")
    ? Results.File(Placeholder.SilentWav(), "audio/wav")
    : Results.File(Placeholder.BlankPng(), "image/png"));

// The socket host's card call: "<card>-o-<school>-<Kart|Şifre>-<captured file path>".
app.MapPost("/api/anons/anonsCardV2", async (HttpRequest request, IHubContext<KioskHub> hub) =>
{
    var parameter = await JsonSerializer.DeserializeAsync<string>(request.Body);
    var at = parameter?.IndexOf("-o-") ?? -1;
    if (at < 0)
        return Fail("Geçersiz istek");
    var card = parameter.Substring(0, at);
    var rest = parameter.Substring(at + 3).Split('-', 3);
    var type = rest.Length > 1 ? rest[1] : "Kart";
    var filePath = rest.Length > 2 ? rest[2] : "";
    var key = type == "Şifre" ? "Password" : "CardNumber";
    var baseUrl = BaseUrl(request);
    // A captured photo is named by the movement's guid (the kiosk uploads it under that name).
    var photo = filePath.Substring(filePath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
    var guid = Guid.TryParse(Path.GetFileNameWithoutExtension(photo), out var photoGuid) ? photoGuid.ToString() : Guid.NewGuid().ToString();

    var personnel = store.Sets["personnels"].FirstOrDefault(p => (string)p[key] == card);
    var students = store.Sets["students"].Where(s => (string)s[key] == card).ToList();
    if (students.Count == 0 && personnel == null)
        return Fail($"{card} sistemde bulunamadı");
    if (personnel != null)
    {
        store.Record(store.Movements, new List<JsonObject> { new() { ["GuidId"] = guid, ["CardNo"] = card, ["ReadType"] = type, ["PersonnelId"] = (int)personnel["Id"], ["CapturedFilePath"] = filePath } });
        return Ok(new { successList = Array.Empty<object>(), unSuccessList = Array.Empty<object>(), guidId = guid,
            personnel = new { fullName = (string)personnel["FullName"], imageUrl = $"{baseUrl}/files/personnel-{personnel["Id"]}.png" } });
    }
    var successList = new List<object>();
    foreach (var student in students)
    {
        var movement = Store.WithUrls(student, baseUrl);
        movement.Remove("Password");
        movement["GuidId"] = guid;
        movement["ClassroomName"] = (string)store.Sets["classrooms"].FirstOrDefault(c => (int)c["Id"] == (int)student["ClassroomId"])?["ClassroomName"];
        movement["CardNo"] = card;
        movement["ReadType"] = type;
        movement["CapturedFilePath"] = filePath;
        movement["ProcessDate"] = DateTime.Now;
        store.Record(store.Movements, new List<JsonObject> { movement });
        var users = store.Recipients(student);
        foreach (var user in users)
            await hub.Clients.User(user).SendAsync("AnonsBilgisiClientlaraGonder", movement.ToJsonString());
        successList.Add(new { studentMovement = movement, clientUserName = users });
    }
    return Ok(new { successList, unSuccessList = Array.Empty<object>(), personnel = (object)null, guidId = guid });
});

// Operator requests, sent to the kiosk (the user named, else every client) over the main hub.
IClientProxy Target(IHubContext<KioskHub> hub, string user) => string.IsNullOrEmpty(user) ? hub.Clients.All : hub.Clients.User(user);
app.MapPost("/operator/openDoor/{readerId:int}", async (int readerId, string user, IHubContext<KioskHub> hub) =>
{
    await Target(hub, user).SendAsync("openDoor", readerId);
    return Ok(readerId);
});
app.MapPost("/operator/restartApp", async (bool value, string user, IHubContext<KioskHub> hub) =>
{
    await Target(hub, user).SendAsync("restartApp", value);
    return Ok(value);
});
app.MapPost("/operator/settings", async (HttpRequest request, string user, IHubContext<KioskHub> hub) =>
{
    var text = await new StreamReader(request.Body).ReadToEndAsync();
    await Target(hub, user).SendAsync("settings", text);
    return Ok(text);
});
app.MapPost("/operator/data/{set}", (string set, List<JsonObject> rows) =>
{
    if (!store.Replace(set, rows))
        return Fail("Bilinmeyen veri kümesi");
    return Ok(rows.Count);
});
app.MapGet("/operator/movements", () => Ok(new { movements = store.Movements, responses = store.Responses }));

app.MapHub<KioskHub>("/prosocket");
app.MapHub<KioskHub>("/kiosk");
app.Run();

/// <summary>
/// The hub of both addresses: online list, health check and the announcement forward.
/// </summary>
class KioskHub(Store store) : Hub
{
    public bool CheckConnectionSignalState() => true;

    /// <summary>
    /// Forwards a movement to one classroom client (by user name, or by connection id).
    /// </summary>
    public async Task<string> AnonsBilgisiClientlaraGonder(string studentMovementJson, string userNameOrConnectionId)
    {
        await Clients.User(userNameOrConnectionId).SendAsync("AnonsBilgisiClientlaraGonder", studentMovementJson);
        await Clients.Client(userNameOrConnectionId).SendAsync("AnonsBilgisiClientlaraGonder", studentMovementJson);
        return "ok";
    }

    public override async Task OnConnectedAsync()
    {
        var client = ClientUserIdProvider.Client(Context.GetHttpContext());
        store.Online[Context.ConnectionId] = client;
        await Clients.Caller.SendAsync("receiveClient", store.OnlineClassrooms());
        await Clients.Others.SendAsync("receiveOnlineListClassroom", store.OnlineClassrooms());
    }

    public override async Task OnDisconnectedAsync(Exception exception)
    {
        store.Online.TryRemove(Context.ConnectionId, out _);
        await Clients.Others.SendAsync("receiveOnlineListClassroom", store.OnlineClassrooms());
    }
}

/// <summary>
/// A hub client is known by the Username of the ClientModel json in its ?client= query.
/// </summary>
class ClientUserIdProvider : IUserIdProvider
{
    public static JsonObject Client(HttpContext context)
    {
        try
        {
            return JsonNode.Parse(context?.Request.Query["client"].ToString() ?? "") as JsonObject ?? new JsonObject();
        }
        catch (JsonException)
        {
            return new JsonObject();
        }
    }

    public string GetUserId(HubConnectionContext connection) =>
        (string)Client(connection.GetHttpContext())["Username"];
}

class Store
{
    public string SchoolCode, SchoolFullName;
    public List<JsonObject> Clients, Readers, DoorTimes, Movements = new(), Responses = new();
    public Dictionary<string, List<JsonObject>> Sets = new();
    public ConcurrentDictionary<string, string> Tokens = new();
    public ConcurrentDictionary<string, byte[]> Uploads = new();
    public ConcurrentDictionary<string, JsonObject> Online = new();
    public ConcurrentDictionary<string, DateTime> ReportTimes = new();

    static readonly Dictionary<string, string> Reports = new()
    {
        ["students"] = "Sync-AnnouncemetData", ["appSettings"] = "Sync-AppSettings", ["classrooms"] = "Sync-Classrooms",
        ["classroomAnnouncementTimeIntervals"] = "Sync-ClassroomAnnouncementTimeIntervals", ["clients"] = "Sync-Clients",
        ["personnels"] = "Sync-Personnels", ["studentAnnouncementClasses"] = "Sync-StudentAnnouncementClass",
    };

    public static Store Load(string seedPath)
    {
        var seed = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();
        List<JsonObject> List(string name) => seed[name].AsArray().Select(n => n.AsObject()).Select(Copy).ToList();
        var store = new Store
        {
            SchoolCode = (string)seed["schoolCode"], SchoolFullName = (string)seed["schoolFullName"],
            Clients = List("clients"), Readers = List("readerDevices"), DoorTimes = List("readerDeviceDoorTimes"),
        };
        foreach (var set in Reports.Keys.Where(k => k != "clients"))
            store.Sets[set] = List(set);
        foreach (var report in Reports.Values)
            store.ReportTimes[report] = DateTime.Now;
        store.ReportTimes["Sync-Kiosk.NewUpdate"] = DateTime.Parse((string)seed["newUpdate"]);
        return store;
    }

    public static JsonObject Copy(JsonObject o) => o.DeepClone().AsObject();

    public static JsonObject WithoutPassword(JsonObject client)
    {
        var copy = Copy(client);
        copy.Remove("Password");
        return copy;
    }

    /// <summary>
    /// A student row with the addresses of its (placeholder) images and sound.
    /// </summary>
    public static JsonObject WithUrls(JsonObject student, string baseUrl)
    {
        var copy = Copy(student);
        copy["StudentImageUrl"] = $"{baseUrl}/files/student-{student["StudentId"]}.png";
        copy["ParentImageUrl"] = $"{baseUrl}/files/parent-{student["ParentId"]}.png";
        copy["StudentSoundUrl"] = $"{baseUrl}/files/student-{student["StudentId"]}.wav";
        return copy;
    }

    /// <summary>
    /// Keeps what the kiosk sends, one row a GuidId (and ClientId): a row sent again is merged
    /// into the earlier one, its fields winning.
    /// </summary>
    public int Record(List<JsonObject> list, List<JsonObject> rows)
    {
        lock (this)
            foreach (var row in rows)
            {
                var earlier = list.FirstOrDefault(r => r["GuidId"] != null && (string)r["GuidId"] == (string)row["GuidId"] && r["ClientId"]?.ToString() == row["ClientId"]?.ToString());
                if (earlier == null)
                    list.Add(Copy(row));
                else
                    foreach (var field in row)
                        earlier[field.Key] = field.Value?.DeepClone();
            }
        return rows.Count;
    }

    public bool Replace(string set, List<JsonObject> rows)
    {
        if (!Reports.ContainsKey(set))
            return false;
        lock (this)
        {
            if (set == "clients")
                Clients = rows;
            else
                Sets[set] = rows;
            ReportTimes[Reports[set]] = DateTime.Now;
        }
        return true;
    }

    /// <summary>
    /// The classroom clients of the student's classroom and of its further announcement classes.
    /// </summary>
    public List<string> Recipients(JsonObject student)
    {
        var classrooms = Sets["studentAnnouncementClasses"].Where(a => (int)a["StudentId"] == (int)student["StudentId"])
            .Select(a => a["ClassroomId"].ToString()).Append(student["ClassroomId"].ToString()).ToHashSet();
        return Clients.Where(c => ((string)c["ClassroomIds"] ?? "").Split(',').Any(id => classrooms.Contains(id.Trim())))
            .Select(c => (string)c["UserName"]).ToList();
    }

    public string OnlineClassrooms() => JsonSerializer.Serialize(Online.Values
        .Select(c => (string)c["Username"])
        .Select(name => Clients.FirstOrDefault(c => (string)c["UserName"] == name))
        .Where(c => c != null && (string)c["ClientType"] == "Sınıf")
        .Select(c => new { SchoolCode, ClientId = (int)c["Id"], Username = (string)c["UserName"] }));
}

/// <summary>
/// Blank placeholder files for the images and sounds the store names.
/// </summary>
static class Placeholder
{
    public static byte[] BlankPng() => Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4////fwAJ+wP9KobjigAAAABJRU5ErkJggg==");

    /// <summary>
    /// A quarter second of silence, 8 kHz 16-bit mono PCM.
    /// </summary>
    public static byte[] SilentWav()
    {
        const int samples = 2000;
        using var memory = new MemoryStream();
        using var writer = new BinaryWriter(memory);
        writer.Write("RIFF"u8.ToArray()); writer.Write(36 + samples * 2); writer.Write("WAVEfmt "u8.ToArray());
        writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(8000); writer.Write(16000);
        writer.Write((short)2); writer.Write((short)16); writer.Write("data"u8.ToArray()); writer.Write(samples * 2);
        writer.Write(new byte[samples * 2]);
        return memory.ToArray();
    }
}
