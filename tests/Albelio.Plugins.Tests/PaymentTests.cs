/*
 * Drives two payment plug-ins end to end through the shop's cart and checkout pages. The IPay test
 * starts a stub gateway on a free port, points the shop's payment and API URLs at it, lets the
 * stub check the posted hash and return a notification query, then feeds that query back to the
 * shop's notification handler, once with the hash overwritten. The Swiss QR-bill test validates
 * the creditor account on the configure page, checks the PDF attached to the queued order email,
 * and cancels orders. Orders are numbered in checkout order within each fresh host, and the
 * order-detail URLs rely on that.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Albelio.Stubs.IPayGateway;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.WebUtilities;
using Xunit;

namespace Albelio.Plugins.Tests;

public class PaymentTests
{
    /// <summary>
    /// Collects each name/value pair found in the markup, HTML-decoded; a repeated name would make
    /// ToDictionary throw, so the checkout page has to hold each field once.
    /// </summary>
    private static Dictionary<string, string> Fields(string html) => Regex.Matches(html, "name=\"([^\"]+)\" value=\"([^\"]*)\"")
        .ToDictionary(m => WebUtility.HtmlDecode(m.Groups[1].Value), m => WebUtility.HtmlDecode(m.Groups[2].Value));

    /// <summary>
    /// Adds one product to the cart and checks out with a fixed billing address, returning the
    /// checkout page, which for IPay holds the form to post to the gateway.
    /// </summary>
    private static async Task<string> CheckoutAsync(HttpClient client, string paymentMethod, int productId)
    {
        await client.PostAsync("/cart/add", new FormUrlEncodedContent(new Dictionary<string, string> { ["productId"] = productId.ToString() }));
        var response = await client.PostAsync("/checkout", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["paymentMethodSystemName"] = paymentMethod, ["billingAddress.FirstName"] = "Anna", ["billingAddress.LastName"] = "Muster",
            ["billingAddress.Address1"] = "Bahnhofstrasse 55 A", ["billingAddress.ZipPostalCode"] = "3000", ["billingAddress.City"] = "Bern",
            ["billingAddress.CountryId"] = "1"
        }));
        return await response.Content.ReadAsStringAsync();
    }

    [Fact]
    public async Task An_IPay_payment_reaches_the_gateway_and_only_a_notification_with_the_right_hash_marks_the_order_paid()
    {
        // Port 0 lets the stub pick a free port, which is read back from gateway.Urls after start.
        await using var gateway = IPayGateway.Build(new[] { "--urls=http://127.0.0.1:0", "--SiteCode=ALB-1", "--PrivateKey=pk-1", "--ApiKey=ak-1" });
        await gateway.StartAsync();
        var gatewayUrl = gateway.Urls.First() + "/";
        // The gateway URL must be known before the host starts, so it is passed in as settings
        // through WithWebHostBuilder.
        using var host = new Host().WithWebHostBuilder(builder => builder
            .UseSetting("Settings:ipaypaymentsettings.paymenturl", gatewayUrl).UseSetting("Settings:ipaypaymentsettings.apiurl", gatewayUrl));
        var client = host.CreateClient();
        await Host.PostAsync(client, "/Admin/PaymentIPay/Configure", "/Admin/PaymentIPay/Configure", null,
            ("SiteCode", "ALB-1"), ("PrivateKey", "pk-1"), ("ApiKey", "ak-1"), ("AdditionalFee", "0"));

        //the browser posts the shop's form to the gateway, the payer pays; the test delivers the gateway's notification
        var gatewayClient = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(gatewayUrl) };
        // Each call checks out a new order, so the first call creates order 1, the next order 2,
        // and so on. The gateway client does not follow redirects, so the Location header, whose
        // query is the notification, can be read.
        async Task<string> PayAsync(int productId)
        {
            var form = Fields(await CheckoutAsync(client, "Payments.IPay", productId));
            var page = await (await gatewayClient.PostAsync("/", new FormUrlEncodedContent(form))).Content.ReadAsStringAsync();
            Assert.Contains("Hash check passed", page);
            var paid = await gatewayClient.PostAsync(Regex.Match(page, "action=\"(/pay/[^\"]+)\"").Groups[1].Value,
                new FormUrlEncodedContent(new Dictionary<string, string> { ["status"] = "Complete" }));
            return paid.Headers.Location.Query;
        }

        // PayAsync(2) runs first and creates order 1. Its hash is replaced with 128 zeros, so
        // order 1 must stay unpaid.
        var tampered = Regex.Replace(await PayAsync(2), "Hash=[0-9A-F]+", "Hash=" + new string('0', 128));
        await client.GetAsync("/Plugins/PaymentIPay/NotificationResultHandler" + tampered);
        // This PayAsync runs second and creates order 2, which the untouched notification marks
        // paid.
        await client.GetAsync("/Plugins/PaymentIPay/NotificationResultHandler" + await PayAsync(1));

        var first = await client.GetStringAsync("/orderdetails/1");
        Assert.DoesNotContain("<dd class=\"payment-status\">Paid</dd>", first);
        // The order details of the rejected notification show this message text.
        Assert.Contains("Ozow consistent invalid.", first);
        Assert.Contains("<dd class=\"payment-status\">Paid</dd>", await client.GetStringAsync("/orderdetails/2"));

        //the gateway posts its notification as a form, with no anti-forgery token
        var posted = await client.PostAsync("/Plugins/PaymentIPay/NotificationResultHandler", new FormUrlEncodedContent(
            QueryHelpers.ParseQuery(await PayAsync(1)).ToDictionary(f => f.Key, f => f.Value.ToString())));
        // The handler also accepts the same fields as a form post without a token, and the third
        // order is marked paid.
        Assert.Equal(HttpStatusCode.OK, posted.StatusCode);
        Assert.Contains("<dd class=\"payment-status\">Paid</dd>", await client.GetStringAsync("/orderdetails/3"));
    }

    [Fact]
    public async Task A_SwissQrBill_order_email_carries_the_qr_bill_with_the_order_amount()
    {
        using var host = new Host();
        var client = host.CreateClient();
        const string configure = "/Admin/PaymentSwissQrBill/Configure";
        (string, string)[] Creditor(string account) => new[] { ("AccountChf", account), ("CreditorNameChf", "Albelio AG"),
            ("CreditorStreetChf", "Musterstrasse"), ("CreditorHouseNoChf", "12"), ("CreditorPostalCodeChf", "8000"), ("CreditorTownChf", "Zuerich"),
            ("CreditorCountryChf", "CH") };
        // This account and the next one differ only in the last character; the configure page
        // reports the first as invalid and the second as valid.
        await Host.PostAsync(client, configure, configure, null, Creditor("CH44 3199 9123 0008 8901 3"));
        Assert.Contains("CHF creditor: not valid: Account: a valid IBAN", await client.GetStringAsync(configure));
        await Host.PostAsync(client, configure, configure, null, Creditor("CH44 3199 9123 0008 8901 2"));
        Assert.Contains("CHF creditor: valid", await client.GetStringAsync(configure));

        // This is the first checkout of this host, hence order number 1.
        Assert.Contains("Order number: 1.", await CheckoutAsync(client, "Payments.SwissQrBill", 1));
        var emails = await client.GetStringAsync("/Admin/QueuedEmail/List");
        Assert.Contains("QR_Rechnung_", emails);
        // The attachment link is taken from the queued email list. Latin1 maps each byte to one
        // character, so PDF text such as (120.50) can be searched as a string.
        var pdf = Encoding.Latin1.GetString(await client.GetByteArrayAsync(Regex.Match(emails, "href=\"(/Admin/QueuedEmail/Attachment/\\d+)\"").Groups[1].Value));
        Assert.StartsWith("%PDF", pdf);
        Assert.Contains("(120.50)", pdf);
        Assert.Contains("(Anna Muster)", pdf);

        //cancelling puts an unpaid QR-bill order back into the cart; an order paid another way stays
        await client.GetAsync("/Plugins/PaymentSwissQrBill/CancelOrder");
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/orderdetails/1")).StatusCode);
        // Checking out with IPay after the cancel creates order 2, which the next cancel must
        // leave in place.
        await CheckoutAsync(client, "Payments.IPay", 2);
        await client.GetAsync("/Plugins/PaymentSwissQrBill/CancelOrder");
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/orderdetails/2")).StatusCode);
    }
}
