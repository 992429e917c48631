// Stand-in for the game's online leaderboard server, run on loopback only (default http://127.0.0.1:5099,
// or wherever --urls says). The game reaches it as an HTTP proxy (http_proxy=http://127.0.0.1:PORT), so
// requests arrive in absolute form (http://leaderboard.example:8888/... and http://graph.facebook.com/...);
// Kestrel reduces those to a plain path, and routing below looks at the path only.
// All state is kept in memory; every answer is built from what was posted earlier.
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5099");
var app = builder.Build();

const string Api = "/leader_board_record-1.0/v0.3";
var boards = new Dictionary<string, Dictionary<string, Rec>>();   // boardname -> player key -> best record
var names = new Dictionary<string, string>();                     // facebook id -> name from signin
var gate = new object();

// A blank (fully transparent) 1x1 RGBA PNG.
byte[] png = Convert.FromHexString(
    "89504E470D0A1A0A0000000D4948445200000001000000010806000000" + "1F15C489" +
    "0000000A49444154789C63000100000500010D0A2DB4" + "0000000049454E44AE426082");

app.Run(async ctx =>
{
    var path = ctx.Request.Path.Value?.TrimEnd('/') ?? "";
    var method = ctx.Request.Method;

    if (HttpMethods.IsGet(method) && path.EndsWith("/picture") && path.Count(c => c == '/') >= 2)
    {
        ctx.Response.ContentType = "image/png";
        await ctx.Response.Body.WriteAsync(png);
        return;
    }
    if (!HttpMethods.IsPost(method) || path is not (Api + "/score" or Api + "/score/topscore/v2" or Api + "/account/facebook/signin"))
    {
        ctx.Response.StatusCode = 404;
        return;
    }

    JsonElement body;
    try
    {
        using var doc = await JsonDocument.ParseAsync(ctx.Request.Body,
            new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
        body = doc.RootElement.Clone();
    }
    catch (JsonException) { body = default; }
    if (body.ValueKind != JsonValueKind.Object)
    {
        ctx.Response.StatusCode = 400;
        await ctx.Response.WriteAsync("body must be a JSON object");
        return;
    }

    string board = Str(body, "boardname"), fid = Str(body, "fid"), did = Str(body, "did");
    bool ascending = Str(body, "order").Equals("ascending", StringComparison.OrdinalIgnoreCase);
    string key = fid != "" ? fid : did;
    object answer;

    lock (gate)
    {
        if (path.EndsWith("/signin"))
        {
            var info = body.TryGetProperty("fb_basic_info", out var fb) ? fb : default;
            if (info.ValueKind == JsonValueKind.String)   // tolerate the object arriving as a quoted JSON string
                try { info = JsonDocument.Parse(info.GetString()!).RootElement.Clone(); } catch (JsonException) { }
            string id = Str(info, "id"), name = Str(info, "name");
            if (id != "") names[id] = name != "" ? name : id;
            answer = new { id, name };
        }
        else if (path.EndsWith("/score"))
        {
            long score = Num(body, "score");
            if (!boards.TryGetValue(board, out var recs)) boards[board] = recs = new();
            if (!recs.TryGetValue(key, out var old) || (ascending ? score < old.Score : score > old.Score))
                recs[key] = old = new Rec(fid, did, score, old?.Seq ?? recs.Count);
            answer = new { boardname = board, fid = old.Fid, did = old.Did, score = old.Score };
        }
        else // topscore/v2
        {
            long maxtop = Math.Max(0, Num(body, "maxtop"));
            var sorted = (boards.TryGetValue(board, out var recs) ? recs : new())
                .OrderBy(p => ascending ? p.Value.Score : -p.Value.Score).ThenBy(p => p.Value.Seq).ToList();
            int rank = sorted.FindIndex(p => p.Key == key);
            var users = sorted.Take((int)Math.Min(maxtop + 1, int.MaxValue)).Select(p => new
            {
                fid = p.Value.Fid,
                name = p.Value.Fid == "" ? p.Value.Did : names.GetValueOrDefault(p.Value.Fid, p.Value.Fid),
                score = p.Value.Score.ToString(),
            }).ToList();
            answer = new { users, me = rank < 0 ? null : new { rank } };
        }
    }
    await ctx.Response.WriteAsJsonAsync(answer);
});

app.Run();

// Reads a property as text whether it was posted as a string, a number or a boolean; "" when missing.
static string Str(JsonElement o, string name) =>
    o.ValueKind == JsonValueKind.Object && o.TryGetProperty(name, out var v)
        ? v.ValueKind switch
        {
            JsonValueKind.String => v.GetString() ?? "",
            JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => v.GetRawText(),
            _ => "",
        }
        : "";

// Reads a whole number posted either as "1234" or 1234 (fractions are rounded); 0 when missing or unreadable.
static long Num(JsonElement o, string name)
{
    var s = Str(o, name).Trim();
    if (long.TryParse(s, out var n)) return n;
    return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d)
        ? (long)Math.Round(d) : 0;
}

record Rec(string Fid, string Did, long Score, int Seq);
