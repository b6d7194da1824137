// Stand-in for the shipping APIs of RajaOngkir and SiCepat (outside servers that can't be had here), on
// 127.0.0.1:5310 by default. It holds a list of provinces, cities and their districts (locations.json) and
// answers as the APIs do: RajaOngkir's cities at GET /starter/city (header "key"), SiCepat's destinations (a
// district of a city of a province each) at GET /customer/destination and its origins at GET /customer/origin
// (header "api-key"). The keys are given at the start: --Keys:RajaOngkir=<key> --Keys:SiCepat=<key>; a request
// with another key gets the APIs' error answer.
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5310");
var app = builder.Build();
var config = app.Configuration;
var locations = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "locations.json")));

JsonArray Rows(string name) => locations[name].AsArray();
string Value(JsonNode row, string name) => (string)row[name];
JsonObject Province(string provinceId) => (JsonObject)Rows("provinces").First(p => Value(p, "province_id") == provinceId);
JsonObject City(string cityId) => (JsonObject)Rows("cities").First(c => Value(c, "city_id") == cityId);
JsonObject Status(bool valid) => new() { ["code"] = valid ? 200 : 400, ["description"] = valid ? "OK" : "Invalid key" };
bool ValidKey(HttpRequest request, string api, string header) =>
    config[$"Keys:{api}"] is { Length: > 0 } key && request.Headers[header] == key;

//RajaOngkir: every city with its province
app.MapGet("/starter/city", (HttpRequest request) =>
{
    var valid = ValidKey(request, "RajaOngkir", "key");
    var answer = new JsonObject { ["query"] = new JsonArray(), ["status"] = Status(valid) };
    if (valid)
        answer["results"] = new JsonArray(Rows("cities").Select(c =>
        {
            var city = (JsonObject)c.DeepClone();
            city["province"] = Value(Province(Value(c, "province_id")), "province");
            return (JsonNode)city;
        }).ToArray());
    return Results.Text(new JsonObject { ["rajaongkir"] = answer }.ToJsonString(), "application/json");
});

//SiCepat: the destinations (district, city, province) and the origins
app.MapGet("/customer/{list:regex(^(destination|origin)$)}", (string list, HttpRequest request) =>
{
    var valid = ValidKey(request, "SiCepat", "api-key");
    var answer = new JsonObject { ["status"] = Status(valid) };
    if (valid)
        answer["results"] = list == "origin"
            ? Rows("origins").DeepClone()
            : new JsonArray(Rows("districts").Select(d =>
            {
                var city = City(Value(d, "city_id"));
                return (JsonNode)new JsonObject
                {
                    ["destination_code"] = Value(d, "destination_code"),
                    ["subdistrict"] = Value(d, "subdistrict"),
                    ["city"] = Value(city, "city_name"),
                    ["province"] = Value(Province(Value(city, "province_id")), "province")
                };
            }).ToArray());
    return Results.Text(new JsonObject { ["sicepat"] = answer }.ToJsonString(), "application/json");
});

app.Run();
