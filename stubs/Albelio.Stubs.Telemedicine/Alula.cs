// Stand-in for the Alula scan API (outside server): Token/AccessToken hands out a bearer token for the client id and
// secret it is given (--Alula:ClientId, --Alula:Secret); Scan/RequestSession opens a scan session whose page
// (RedirectUrl) takes the values the scan measures; Scan/SessionResult/{id} answers them once they are entered.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Text.Json.Nodes;

namespace Albelio.Stubs.Telemedicine;

/// <summary>
/// Map registers its endpoints under /alula and keeps issued tokens (with their expiry) and scan
/// sessions in concurrent dictionaries that last only as long as the process. Calls to /Scan pass
/// through a filter that hands the request and the token store to TelemedicineServices.Authorized
/// and answers 401 when it refuses. SessionResult answers 404 until the scan page's POST has stored
/// the measurements and set Scanned. It then returns heart and breathing rate with fixed accepted
/// ranges (60-100 and 12-20) and echoes the profile fields, using 0 or false for missing ones.
/// </summary>
public static class Alula
{
    private class Session
    {
        public Guid Id { get; set; }
        public DateTime Requested { get; set; }
        public string CallbackUrl { get; set; }
        public JsonNode Profile { get; set; }
        public DateTime? Scanned { get; set; }
        public decimal HeartRate { get; set; }
        public decimal BreathingRate { get; set; }
    }

    public static void Map(WebApplication app)
    {
        var clientId = app.Configuration["Alula:ClientId"] ?? "albelio";
        var secret = app.Configuration["Alula:Secret"] ?? "alula-secret";
        var tokens = new ConcurrentDictionary<string, DateTime>();
        var sessions = new ConcurrentDictionary<Guid, Session>();
        var group = app.MapGroup("/alula");

        group.MapPost("/Token/AccessToken", async (HttpRequest request) =>
        {
            var body = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            if ((string)body["ClientId"] != clientId || (string)body["Secret"] != secret)
                return Results.Unauthorized();
            var token = Guid.NewGuid().ToString("N");
            tokens[token] = DateTime.UtcNow.AddHours(1);
            return Results.Json(new { AccessToken = token, TokenType = "Bearer", ExpiresIn = 3600 });
        });

        var api = group.MapGroup("/Scan").AddEndpointFilter(async (context, next) =>
            TelemedicineServices.Authorized(context.HttpContext.Request, tokens) ? await next(context) : Results.Unauthorized());

        api.MapPost("/RequestSession", async (HttpRequest request) =>
        {
            var body = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            var session = new Session { Id = Guid.NewGuid(), Requested = DateTime.UtcNow, CallbackUrl = (string)body["CallbackURL"], Profile = body["Profile"] };
            sessions[session.Id] = session;
            return Results.Json(new { SessionId = session.Id, RedirectUrl = $"{request.Scheme}://{request.Host}/alula/scan/{session.Id}", ScanAllowed = true });
        });

        api.MapGet("/SessionResult/{id:guid}", (Guid id) =>
        {
            if (!sessions.TryGetValue(id, out var session) || session.Scanned == null)
                return Results.NotFound();
            Func<string, JsonNode> profile = name => session.Profile?[name]?.DeepClone();
            JsonObject Measurement(string key, string name, string unit, decimal value, decimal low, decimal high, int order) => new JsonObject
            {
                ["KeyName"] = key, ["SignalName"] = name, ["SignalDescription"] = name, ["Unit"] = unit, ["Value"] = value, ["DisplayOrderNumber"] = order,
                ["Category"] = "Vital signs", ["AcceptedRange"] = $"{low}-{high}", ["AcceptableRangeLow"] = low, ["AcceptableRangeHigh"] = high
            };
            var measurements = new JsonArray(Measurement("HR", "Heart rate", "bpm", session.HeartRate, 60, 100, 1),
                Measurement("BR", "Breathing rate", "brpm", session.BreathingRate, 12, 20, 2));
            return Results.Text(new JsonObject
            {
                ["Id"] = session.Id, ["PersonName"] = profile("PersonName"), ["EmailAddress"] = profile("EmailAddress"), ["AgeInYears"] = profile("AgeInYears") ?? 0,
                ["HeightInCm"] = profile("HeightInCm") ?? 0, ["WeightInKg"] = profile("WeightInKg") ?? 0, ["Smoking"] = profile("Smoking") ?? false,
                ["BloodPressureMedication"] = profile("BloodPressureMedication") ?? false, ["Gender"] = profile("Gender") ?? 0, ["Diabetes"] = profile("Diabetes") ?? 0,
                ["ResponseReceived"] = DateTime.UtcNow, ["ScanDate"] = session.Scanned, ["HasError"] = false, ["Measurements"] = measurements
            }.ToJsonString(), "application/json");
        });

        //the scan page the patient is sent to: the values the scan measures are entered here
        group.MapGet("/scan/{id:guid}", (Guid id) => sessions.ContainsKey(id)
            ? Results.Content($"<html><body><h1>Alula scan</h1><form method=\"post\"><label>Heart rate <input name=\"heartRate\" value=\"72\" /></label>" +
                "<label>Breathing rate <input name=\"breathingRate\" value=\"16\" /></label><button type=\"submit\">Scan</button></form></body></html>", "text/html")
            : Results.NotFound());

        group.MapPost("/scan/{id:guid}", async (Guid id, HttpRequest request) =>
        {
            if (!sessions.TryGetValue(id, out var session))
                return Results.NotFound();
            var form = await request.ReadFormAsync();
            session.HeartRate = decimal.Parse(form["heartRate"], CultureInfo.InvariantCulture);
            session.BreathingRate = decimal.Parse(form["breathingRate"], CultureInfo.InvariantCulture);
            session.Scanned = DateTime.UtcNow;
            return string.IsNullOrEmpty(session.CallbackUrl)
                ? Results.Content($"<html><body>Scan {WebUtility.HtmlEncode(id.ToString())} done.</body></html>", "text/html")
                : Results.Redirect(session.CallbackUrl);
        });

        group.MapGet("/received", () => Results.Json(sessions.Values.Select(s => new { s.Id, s.Requested, s.CallbackUrl, Profile = s.Profile?.ToJsonString(), s.Scanned, s.HeartRate, s.BreathingRate })));
    }
}
