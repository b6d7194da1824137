// Stand-in for the Drasatra appointments API (outside server): authenticate hands out a bearer token, valid a day, for
// the API key given at the start (x-api-key; --Drasatra:ApiKey, drasatra-key by default) and refuses others; the token is
// its expiry signed with that key, so it stays valid until it expires, also across a restart of the stand-in;
// appointments/get_locations, get_specialities and get_specialists answer the catalogue of drasatra.json (or the
// file --Drasatra:Data names); the free slots are computed from each specialist's working day (Monday to Friday)
// less the appointments added and not cancelled; add books a slot that is free, cancel cancels an appointment.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Albelio.Stubs.Telemedicine;

/// <summary>
/// Map reads the catalogue file once at startup, keeps booked appointments in a list that is locked
/// for every read and write, and numbers events upwards from 5001. FreeIntervals walks a
/// specialist's uncancelled appointments for a day in start order and cuts them out of the working
/// day: a 09:00-17:00 day with one booking at 10:00-10:30 gives 09:00-10:00 and 10:30-17:00, and
/// weekends give none. get_free_slots repeats those same intervals under each of the specialist's
/// locations. get_resources_free_slots takes the first free start within 30 days. add checks the
/// slot and books it while holding the lock, so two requests cannot both take it.
/// </summary>
public static class Drasatra
{
    private class Appointment
    {
        public int EventId { get; set; }
        public int ResourceId { get; set; }
        public int LocationId { get; set; }
        public int ActivityId { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Patient { get; set; }
        public string Cnp { get; set; }
        public bool Cancelled { get; set; }
        public string Comment { get; set; }
    }

    public static void Map(WebApplication app)
    {
        var apiKey = app.Configuration["Drasatra:ApiKey"] ?? "drasatra-key";
        var data = JsonNode.Parse(File.ReadAllText(app.Configuration["Drasatra:Data"] ?? Path.Combine(app.Environment.ContentRootPath, "drasatra.json")));
        var dayStart = TimeSpan.Parse((string)data["workingDay"]["start"]);
        var dayEnd = TimeSpan.Parse((string)data["workingDay"]["end"]);
        var specialists = data["specialists"].AsArray();
        var appointments = new List<Appointment>();
        var nextEventId = 5000;

        JsonNode Specialist(int resourceId) => specialists.FirstOrDefault(s => (int)s["resourceId"] == resourceId);
        IEnumerable<int> LocationsOf(JsonNode specialist) => specialist["locationIds"].AsArray().Select(l => (int)l);

        //the free intervals of a specialist on a day: the working day less the appointments (at any location)
        List<(DateTime Start, DateTime End)> FreeIntervals(int resourceId, DateTime date)
        {
            var free = new List<(DateTime, DateTime)>();
            if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
                return free;
            var start = date.Date + dayStart;
            lock (appointments)
                foreach (var booked in appointments.Where(a => !a.Cancelled && a.ResourceId == resourceId && a.Start.Date == date.Date).OrderBy(a => a.Start))
                {
                    if (booked.Start > start)
                        free.Add((start, booked.Start));
                    start = booked.End > start ? booked.End : start;
                }
            if (date.Date + dayEnd > start)
                free.Add((start, date.Date + dayEnd));
            return free;
        }

        async Task<JsonNode> Body(HttpRequest request) => request.ContentLength > 0 ? JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()) : new JsonObject();
        string Token(long expires) => expires + "." + Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(apiKey), BitConverter.GetBytes(expires)));
        IResult Data(JsonNode node) => Results.Text(new JsonObject { ["data"] = node }.ToJsonString(), "application/json");
        var group = app.MapGroup("/drasatra");

        group.MapPost("/authenticate", (HttpRequest request) =>
        {
            if (request.Headers["x-api-key"] != apiKey)
                return Results.Unauthorized();
            var expires = DateTime.UtcNow.AddDays(1);
            return Results.Json(new { token = Token(expires.Ticks), expires_at = expires.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture) });
        });

        var api = group.MapGroup("/appointments").AddEndpointFilter(async (context, next) =>
        {
            var header = context.HttpContext.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ") ? header.Substring(7) : "";
            return long.TryParse(token.Split('.')[0], out var expires) && expires > DateTime.UtcNow.Ticks && token == Token(expires)
                ? await next(context) : Results.Unauthorized();
        });

        api.MapPost("/get_locations", () => Data(data["locations"].DeepClone()));
        api.MapPost("/get_specialities", () => Data(data["specialities"].DeepClone()));
        api.MapPost("/get_specialists", () => Data(specialists.DeepClone()));

        api.MapPost("/get_free_slots", async (HttpRequest request) =>
        {
            var body = await Body(request);
            var specialist = Specialist((int)body["resourceId"]);
            var date = DateTime.ParseExact((string)body["fromDate"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            var disponibilities = new JsonObject();
            if (specialist != null)
                foreach (var locationId in LocationsOf(specialist))
                    disponibilities[locationId.ToString()] = new JsonArray(FreeIntervals((int)specialist["resourceId"], date).Select(f => (JsonNode)new JsonObject
                    {
                        ["date"] = date.ToString("yyyy-MM-dd"), ["start"] = f.Start.ToString("yyyy-MM-dd HH:mm:ss"), ["end"] = f.End.ToString("yyyy-MM-dd HH:mm:ss"),
                        ["duration"] = (int)(f.End - f.Start).TotalMinutes, ["wDay"] = (int)date.DayOfWeek
                    }).ToArray());
            return Data(new JsonObject { ["disponibilities"] = disponibilities });
        });

        api.MapPost("/get_resources_free_slots", async (HttpRequest request) =>
        {
            var body = await Body(request);
            int.TryParse((string)body["locationId"], out var locationId);
            var from = DateTime.ParseExact((string)body["fromDate"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            var result = new JsonArray();
            foreach (var resourceId in body["resourcesIds"].AsArray().Select(r => (int)r))
            {
                var specialist = Specialist(resourceId);
                DateTime? first = null;
                if (specialist != null && (locationId == 0 || LocationsOf(specialist).Contains(locationId)))
                    for (var day = from; first == null && day < from.AddDays(30); day = day.AddDays(1))
                        first = FreeIntervals(resourceId, day).Select(f => (DateTime?)f.Start).FirstOrDefault();
                result.Add(new JsonObject { ["resourceId"] = resourceId, ["firstDisponibility"] = first?.ToString("yyyy-MM-ddTHH:mm:ss") });
            }
            return Data(result);
        });

        api.MapPost("/add", async (HttpRequest request) =>
        {
            var body = await Body(request);
            var specialist = Specialist((int)body["resourceId"]);
            var activity = specialist?["activities"].AsArray().FirstOrDefault(a => (int)a["id"] == (int)body["activityId"]);
            if (activity == null || !LocationsOf(specialist).Contains((int)body["locationId"]))
                return Data(new JsonObject { ["code"] = 3, ["message"] = "unknown specialist, activity or location" });
            var start = DateTime.ParseExact((string)body["date"] + " " + (string)body["time"], "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
            var end = start + TimeSpan.Parse((string)activity["standardDuration"]);
            lock (appointments)
            {
                if (!FreeIntervals((int)specialist["resourceId"], start.Date).Any(f => f.Start <= start && end <= f.End))
                    return Data(new JsonObject { ["code"] = 1, ["message"] = "the slot is not free" });
                var appointment = new Appointment
                {
                    EventId = ++nextEventId, ResourceId = (int)specialist["resourceId"], LocationId = (int)body["locationId"], ActivityId = (int)activity["id"],
                    Start = start, End = end, Patient = body["firstName"] + " " + body["lastName"], Cnp = (string)body["cnp"]
                };
                appointments.Add(appointment);
                return Data(new JsonObject { ["event_id"] = appointment.EventId });
            }
        });

        api.MapPost("/cancel", async (HttpRequest request) =>
        {
            var body = await Body(request);
            lock (appointments)
            {
                var appointment = appointments.FirstOrDefault(a => a.EventId == (int)body["eventId"] && !a.Cancelled);
                if (appointment == null)
                    return Data(new JsonObject { ["code"] = 239, ["message"] = "event not found" });
                appointment.Cancelled = true;
                appointment.Comment = (string)body["comment"];
                return Data(new JsonObject { ["code"] = 2, ["message"] = "event cancelled" });
            }
        });

        group.MapGet("/received", () => { lock (appointments) return Results.Json(appointments.ToList()); });
    }
}
