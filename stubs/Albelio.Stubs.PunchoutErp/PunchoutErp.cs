// Stand-in for an ERP's punchout gateway, an outside server that can't be had here. Its page (GET /) starts a
// punchout: it sends the setup request (session token, --ApiKey, its own address as gateway, the shop customer and
// the items) to the shop (--Shop) and sends the browser to the login URL the shop answers. The shop posts the cart
// back to POST /start-sso-checkout, which records what it receives; GET /received lists it.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Albelio.Stubs.PunchoutErp;

public static class PunchoutErp
{
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            builder.WebHost.UseUrls("http://127.0.0.1:5411");
        var app = builder.Build();
        var shop = (app.Configuration["Shop"] ?? "http://127.0.0.1:5087").TrimEnd('/');
        var received = new ConcurrentQueue<Dictionary<string, string>>();
        var http = new HttpClient();
        Func<string, string> e = WebUtility.HtmlEncode;

        app.MapGet("/", () => Results.Content($"""
            <html><body><h1>ERP: punchout to {e(shop)}</h1>
            <form method="post" action="/start">
            <label>API key <input name="apiKey" value="{e(app.Configuration["ApiKey"] ?? string.Empty)}" /></label>
            <label>Shop customer <input name="username" value="customer@albelio.local" /></label><br />
            <label>Item 1: product id <input name="productId" value="1" /> SKU <input name="sku" /> quantity <input name="quantity" value="2" /></label><br />
            <label>Item 2: product id <input name="productId" /> SKU <input name="sku" value="SP-2" /> quantity <input name="quantity" value="5" /></label><br />
            <button type="submit">Punch out</button></form></body></html>
            """, "text/html"));

        app.MapPost("/start", async Task<IResult> (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var items = form["productId"].Select((productId, i) => new { ProductId = productId, Sku = form["sku"][i], Quantity = form["quantity"][i] })
                .Where(item => !string.IsNullOrEmpty(item.ProductId) || !string.IsNullOrEmpty(item.Sku)).ToList();
            var setup = new
            {
                SessionToken = Guid.NewGuid().ToString("N"),
                ApiKey = form["apiKey"].ToString(),
                GatewayBaseUrl = $"{request.Scheme}://{request.Host}",
                Operation = "create",
                Username = form["username"].ToString(),
                Items = items
            };
            var response = await http.PostAsJsonAsync(shop + "/plugins/punchout/setuprequest", setup);
            var answer = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
                return Results.Content($"<h1>Setup refused ({(int)response.StatusCode})</h1><pre>{e(answer)}</pre>", "text/html", statusCode: 502);
            return Results.Redirect(JsonDocument.Parse(answer).RootElement.GetProperty("url").GetString());
        });

        app.MapPost("/start-sso-checkout", async (HttpRequest request) =>
        {
            var form = (await request.ReadFormAsync()).ToDictionary(f => f.Key, f => f.Value.ToString());
            received.Enqueue(form);
            var rows = string.Concat(form.Select(f => $"<tr><td>{e(f.Key)}</td><td>{e(f.Value)}</td></tr>"));
            return Results.Content($"<html><body><h1>ERP received the cart</h1><table>{rows}</table></body></html>", "text/html");
        });

        app.MapGet("/received", () => Results.Json(received.ToArray()));
        return app;
    }

    public static void Main(string[] args) => Build(args).Run();
}
