// Stands in for the app's server (api.server.example / www.jokes.example): an OAuth password
// grant, the paged joke list and the jokes' pictures. Listens on 127.0.0.1:<args[0]> only; the
// player reaches it as its http_proxy, so requests come in absolute form and only the path counts.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Logging;

int port = args.Length > 0 ? int.Parse(args[0]) : 5123;
string dir = AppContext.BaseDirectory;
string filesDir = Path.GetFullPath(Path.Combine(dir, "files")) + Path.DirectorySeparatorChar;
JsonArray jokes = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "jokes.json"))).AsArray();
const int perPage = 10;
var tokens = new ConcurrentDictionary<string, bool>();
var json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
var types = new FileExtensionContentTypeProvider();

var builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(k =>
{
    k.Listen(IPAddress.Loopback, port);
    k.AllowHostHeaderOverride = true; // a Host unlike the proxied URL's authority is no reason to refuse
});
var app = builder.Build();

string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
IResult Error(string error, int status) => Results.Json(new { error }, json, statusCode: status);

app.MapPost("/oauth/token", async (HttpRequest req) =>
{
    if (!req.HasFormContentType)
        return Error("invalid_request", 400);
    var form = await req.ReadFormAsync();
    if (form["grant_type"] != "password")
        return Error("unsupported_grant_type", 400);
    foreach (var key in new[] { "client_id", "client_secret", "username", "password" })
        if (string.IsNullOrEmpty(form[key]))
            return Error("invalid_client", 401);
    string token = NewToken();
    tokens[token] = true;
    Console.WriteLine("[server] token issued to " + form["username"]);
    return Results.Json(new { access_token = token, refresh_token = NewToken(), token_type = "Bearer", expires_in = 31536000 }, json);
});

app.MapGet("/api/get_satin", (HttpRequest req) =>
{
    string auth = req.Headers.Authorization;
    if (auth == null || !auth.StartsWith("Bearer ") || !tokens.ContainsKey(auth.Substring(7).Trim()))
        return Error("Unauthenticated.", 401);
    if (!int.TryParse(req.Query["page"], out int page) || page < 1)
        page = 1;
    var data = new JsonArray(jokes.Skip((page - 1) * perPage).Take(perPage).Select(j => j.DeepClone()).ToArray());
    int last = Math.Max(1, (jokes.Count + perPage - 1) / perPage);
    Console.WriteLine("[server] jokes page " + page + " of " + last);
    var body = new JsonObject { ["current_page"] = page, ["last_page"] = last, ["per_page"] = perPage, ["total"] = jokes.Count, ["data"] = data };
    return Results.Text(body.ToJsonString(json), "application/json; charset=utf-8");
});

app.MapGet("/{**path}", (HttpRequest req) =>
{
    string file = Path.GetFullPath(Path.Combine(filesDir, req.Path.Value.TrimStart('/')));
    if (!file.StartsWith(filesDir) || !File.Exists(file))
        return Results.NotFound();
    if (!types.TryGetContentType(file, out string type))
        type = "application/octet-stream";
    return Results.File(file, type);
});

Console.WriteLine("[server] listening on http://127.0.0.1:" + port);
app.Run();
