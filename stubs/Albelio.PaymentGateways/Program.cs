// Stand-in for the payment gateways of the WelmeMex, IxtaVel and OmniKassa plug-ins (outside servers that
// can't be had here), on 127.0.0.1:5210 by default. It shows the form a shop posted, checks its hash (WelmeMex,
// IxtaVel: SHA-512 of "salt|value|value..." over the fields sorted by name) or seal (OmniKassa: SHA-256 of
// Data + secret key), and lets the customer pay or decline: the answer, hashed or sealed the same way, goes
// back to the shop's return address. The salts and secret keys are given at the start:
//   --Salts:<api key>=<salt>  --SecretKeys:<merchant id>=<secret key>
using System.Net;
using System.Security.Cryptography;
using System.Text;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5210");
var app = builder.Build();
var config = app.Configuration;

string Hex(byte[] hash, bool upper) => string.Concat(hash.Select(b => b.ToString(upper ? "X2" : "x2")));
string Sha512Hash(string salt, IEnumerable<KeyValuePair<string, string>> fields) =>
    Hex(SHA512.HashData(Encoding.UTF8.GetBytes(string.Join("|", new[] { salt }.Concat(fields
        .Where(f => f.Key != "hash" && !string.IsNullOrEmpty(f.Value)).OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Value))))), true);
string Seal(string data, string key) => Hex(SHA256.HashData(Encoding.UTF8.GetBytes(data + key)), false);
string E(string s) => WebUtility.HtmlEncode(s ?? "");
string Table(IEnumerable<KeyValuePair<string, string>> fields) =>
    "<table border=\"1\">" + string.Concat(fields.Select(f => $"<tr><td>{E(f.Key)}</td><td>{E(f.Value)}</td></tr>")) + "</table>";
string Form(string action, string button, IEnumerable<KeyValuePair<string, string>> fields) =>
    $"<form method=\"post\" action=\"{E(action)}\">" +
    string.Concat(fields.Select(f => $"<input type=\"hidden\" name=\"{E(f.Key)}\" value=\"{E(f.Value)}\">")) +
    $"<button type=\"submit\">{E(button)}</button></form>";
IResult Page(string title, string body) =>
    Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{E(title)}</title></head><body><h1>{E(title)}</h1>{body}</body></html>", "text/html");

//WelmeMex and IxtaVel: the payment request, then the answer to the return URL
app.MapPost("/{gateway:regex(^(welmemex|ixtavel)$)}/v2/paymentrequest", async (string gateway, HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var fields = form.Select(f => new KeyValuePair<string, string>(f.Key, f.Value.ToString())).ToList();
    var salt = config[$"Salts:{form["api_key"]}"];
    var valid = salt != null && Sha512Hash(salt, fields) == form["hash"];
    string Answer(string code, string message)
    {
        var answer = new Dictionary<string, string>
        {
            ["order_id"] = form["order_id"], ["amount"] = form["amount"], ["transaction_id"] = "T" + DateTime.UtcNow.Ticks,
            ["response_code"] = code, ["response_message"] = message
        };
        answer["hash"] = Sha512Hash(salt ?? "", answer);
        return Form(form["return_url"], code == "0" ? "Pay" : "Decline", answer);
    }
    return Page($"{gateway} payment request", Table(fields) +
        $"<p>hash: {(valid ? "valid" : "NOT valid")}</p>" +
        (valid ? Answer("0", "Transaction successful") + Answer("1", "Transaction Failed") : ""));
});

//OmniKassa: the payment request, then the report (server to server) and the answer to the normal return URL
app.MapPost("/omnikassa/paymentServlet", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var data = form["Data"].ToString();
    var fields = data.Split('|').Select(f => f.Split('=', 2)).Where(f => f.Length == 2).ToDictionary(f => f[0], f => f[1]);
    var key = config[$"SecretKeys:{fields.GetValueOrDefault("merchantId")}"];
    var valid = key != null && Seal(data, key) == form["Seal"];
    string Answer(string code) => Form("/omnikassa/answer", code == "00" ? "Pay" : "Decline",
        new Dictionary<string, string> { ["Data"] = data, ["responseCode"] = code });
    return Page("OmniKassa payment request", Table(fields) + $"<p>InterfaceVersion: {E(form["InterfaceVersion"])}</p>" +
        $"<p>seal: {(valid ? "valid" : "NOT valid")}</p>" + (valid ? Answer("00") + Answer("17") : ""));
});

app.MapPost("/omnikassa/answer", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var fields = form["Data"].ToString().Split('|').Select(f => f.Split('=', 2)).Where(f => f.Length == 2).ToDictionary(f => f[0], f => f[1]);
    var data = string.Join("|", new[] { "amount", "currencyCode", "merchantId", "transactionReference", "keyVersion", "orderId" }
        .Select(name => name + "=" + fields.GetValueOrDefault(name)).Append("responseCode=" + form["responseCode"]));
    var answer = new Dictionary<string, string>
    {
        ["Data"] = data, ["InterfaceVersion"] = "HP_1.0", ["Seal"] = Seal(data, config[$"SecretKeys:{fields.GetValueOrDefault("merchantId")}"] ?? "")
    };
    using (var client = new HttpClient())
    {
        try { await client.PostAsync(fields.GetValueOrDefault("automaticResponseUrl"), new FormUrlEncodedContent(answer)); }
        catch (Exception e) when (e is HttpRequestException || e is InvalidOperationException) { }
    }
    return Page("OmniKassa: back to the shop", Form(fields.GetValueOrDefault("normalReturnUrl"), "Back to the shop", answer));
});

app.Run();
