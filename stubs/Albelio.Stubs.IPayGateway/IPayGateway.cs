// Stand-in for the IPay (Ozow) payment gateway and its API, outside servers that can't be had here. It knows one
// merchant site (--SiteCode, --PrivateKey, --ApiKey). The payment page takes the shop's posted form, checks its site
// code and SHA-512 hash, and lets the payer pay or cancel; the result (with its own hash) is posted as a form to the
// shop's notify URL, and the browser goes back to the shop's success or cancel URL by GET with the fields in the query
// (the shop's return handler refuses a POST without its anti-forgery token). GET /GetTransaction answers the API's look-up
// (header ApiKey); GET /transactions lists what the gateway received.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Albelio.Stubs.IPayGateway;

public static class IPayGateway
{
    public record Transaction(string TransactionId, Dictionary<string, string> Request, DateTime CreatedDate)
    {
        public string Status { get; set; } = "Pending";

        public string StatusMessage { get; set; }

        public DateTime? PaymentDate { get; set; }

        public string Notification { get; set; }
    }

    private static readonly string[] RequestHashFields =
    {
        "SiteCode", "CountryCode", "CurrencyCode", "Amount", "TransactionReference", "BankReference", "Optional1", "Optional2",
        "Optional3", "Optional4", "Optional5", "Customer", "CancelUrl", "ErrorUrl", "SuccessUrl", "NotifyUrl", "IsTest"
    };

    public static string Hash(IEnumerable<string> values, string privateKey) => Convert.ToHexString(
        SHA512.HashData(Encoding.UTF8.GetBytes((string.Concat(values) + privateKey).ToLowerInvariant())));

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            builder.WebHost.UseUrls("http://127.0.0.1:5410");
        var app = builder.Build();
        var siteCode = app.Configuration["SiteCode"];
        var privateKey = app.Configuration["PrivateKey"];
        var apiKey = app.Configuration["ApiKey"];
        var transactions = new ConcurrentDictionary<string, Transaction>();
        var http = new HttpClient();

        //the payment page: the shop's form posted by the browser
        app.MapPost("/", async Task<IResult> (HttpRequest request) =>
        {
            var form = (await request.ReadFormAsync()).ToDictionary(f => f.Key, f => f.Value.ToString());
            string Field(string name) => form.TryGetValue(name, out var value) ? value : string.Empty;
            if (!string.Equals(Field("SiteCode"), siteCode, StringComparison.OrdinalIgnoreCase))
                return Results.Content("<h1>Unknown site code</h1>", "text/html", statusCode: 400);
            if (!string.Equals(Field("HashCheck"), Hash(RequestHashFields.Select(Field), privateKey), StringComparison.OrdinalIgnoreCase))
                return Results.Content("<h1>Hash check failed</h1>", "text/html", statusCode: 400);

            var transaction = new Transaction(Guid.NewGuid().ToString(), form, DateTime.UtcNow);
            transactions[transaction.TransactionId] = transaction;
            Func<string, string> e = WebUtility.HtmlEncode;
            return Results.Content($"""
                <html><body><h1>Pay {e(Field("CurrencyCode"))} {e(Field("Amount"))} to {e(Field("SiteCode"))}</h1>
                <p>Reference {e(Field("TransactionReference"))}, customer {e(Field("Customer"))}. Hash check passed.</p>
                <form method="post" action="/pay/{transaction.TransactionId}">
                <button name="status" value="Complete">Pay</button> <button name="status" value="Cancelled">Cancel</button></form>
                </body></html>
                """, "text/html");
        });

        //the payer's choice: notify the shop, then send the browser back to it
        app.MapPost("/pay/{transactionId}", async Task<IResult> (string transactionId, HttpRequest request) =>
        {
            if (!transactions.TryGetValue(transactionId, out var transaction) || transaction.Status != "Pending")
                return Results.NotFound();
            var complete = (await request.ReadFormAsync())["status"] == "Complete";
            transaction.Status = complete ? "Complete" : "Cancelled";
            transaction.StatusMessage = complete ? "Payment completed" : "Payment cancelled by the payer";
            transaction.PaymentDate = DateTime.UtcNow;

            string Field(string name) => transaction.Request.TryGetValue(name, out var value) ? value : string.Empty;
            var result = new List<(string Name, string Value)>
            {
                ("SiteCode", Field("SiteCode")), ("TransactionId", transactionId), ("TransactionReference", Field("TransactionReference")),
                ("Amount", Field("Amount")), ("Status", transaction.Status), ("Optional1", Field("Optional1")), ("Optional2", Field("Optional2")),
                ("Optional3", Field("Optional3")), ("Optional4", Field("Optional4")), ("Optional5", Field("Optional5")),
                ("CurrencyCode", Field("CurrencyCode")), ("IsTest", Field("IsTest")), ("StatusMessage", transaction.StatusMessage)
            };
            result.Add(("Hash", Hash(result.Select(r => r.Value), privateKey)));
            var query = string.Join("&", result.Select(r => r.Name + "=" + Uri.EscapeDataString(r.Value)));

            try
            {
                var notification = await http.PostAsync(Field("NotifyUrl"), new FormUrlEncodedContent(result.Select(r => KeyValuePair.Create(r.Name, r.Value))));
                transaction.Notification = ((int)notification.StatusCode).ToString(CultureInfo.InvariantCulture);
            }
            catch (HttpRequestException exception)
            {
                transaction.Notification = exception.Message;
            }
            return Results.Redirect((complete ? Field("SuccessUrl") : Field("CancelUrl")) + "?" + query);
        });

        //the API's transaction look-up
        app.MapGet("/GetTransaction", IResult (HttpRequest request, string siteCode, string transactionId) =>
        {
            if (request.Headers["ApiKey"] != apiKey)
                return Results.Unauthorized();
            if (!transactions.TryGetValue(transactionId ?? string.Empty, out var transaction)
                || !string.Equals(transaction.Request["SiteCode"], siteCode, StringComparison.OrdinalIgnoreCase))
                return Results.NotFound();
            return Results.Json(new
            {
                transactionId = transaction.TransactionId,
                merchantCode = siteCode,
                siteCode,
                transactionReference = transaction.Request.GetValueOrDefault("TransactionReference"),
                currencyCode = transaction.Request.GetValueOrDefault("CurrencyCode"),
                amount = decimal.Parse(transaction.Request.GetValueOrDefault("Amount", "0"), CultureInfo.InvariantCulture),
                status = transaction.Status,
                statusMessage = transaction.StatusMessage,
                createdDate = transaction.CreatedDate,
                paymentDate = transaction.PaymentDate
            });
        });

        app.MapGet("/transactions", () => Results.Json(transactions.Values.OrderBy(t => t.CreatedDate)));
        return app;
    }

    public static void Main(string[] args) => Build(args).Run();
}
