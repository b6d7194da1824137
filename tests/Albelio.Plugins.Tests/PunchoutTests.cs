/*
 * Runs a punchout round trip. The ERP side posts a setup request with an API key and items, the
 * client follows the login URL it gets back, and the shop's checkout then renders a form that
 * posts the cart to the ERP gateway. Items can be named by product id or by SKU, and both kinds
 * reach the cart.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Albelio.Plugins.Tests;

public class PunchoutTests
{
    [Fact]
    public async Task A_punchout_setup_fills_the_cart_and_its_checkout_posts_the_items_back_to_the_ERP()
    {
        using var host = new Host();
        var client = host.CreateClient();
        // A plain form post without the anti-forgery token is rejected with 400, so the key is
        // then saved through Host.PostAsync.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsync("/Admin/Punchout/Configure", new FormUrlEncodedContent(new Dictionary<string, string> { ["ApiKey"] = "erp-key" }))).StatusCode);
        await Host.PostAsync(client, "/Admin/Punchout/Configure", "/Admin/Punchout/Configure", null, ("ApiKey", "erp-key"));
        // A wrong API key is refused with 401 even when the username is known.
        var refused = await client.PostAsJsonAsync("/plugins/punchout/setuprequest", new { ApiKey = "wrong", Username = "customer@albelio.local" });
        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);

        var setup = await client.PostAsJsonAsync("/plugins/punchout/setuprequest", new
        {
            SessionToken = "session-1", ApiKey = "erp-key", GatewayBaseUrl = "http://127.0.0.1:5411/", Operation = "create",
            Username = "customer@albelio.local",
            Items = new[] { new { ProductId = "1", Sku = (string)null, Quantity = "2" }, new { ProductId = (string)null, Sku = "SP-2", Quantity = "5" } }
        });
        // Only the path and query are kept, so the login runs against the test server whatever
        // host the returned URL names.
        var login = new Uri(JsonDocument.Parse(await setup.Content.ReadAsStringAsync()).RootElement.GetProperty("url").GetString()).PathAndQuery;
        Assert.StartsWith("/plugins/punchout/login?username=customer%40albelio.local&token=", login);

        var cart = await client.GetStringAsync(login);
        Assert.Contains("<td>SP-2</td><td>9.75 CHF</td><td>5</td>", cart);
        // The login link works once; a second visit answers 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync(login)).StatusCode);

        var checkout = await client.GetStringAsync("/checkout");
        Assert.Contains("action=\"http://127.0.0.1:5411/start-sso-checkout\"", checkout);
        foreach (var field in new[] { ("session_token", "session-1"), ("api_key", "erp-key"), ("products[0][sku]", "SP-1"), ("products[0][quantity]", "2"),
                     ("products[0][category_ids]", "3"), ("products[0][manufacturer_name]", "Albelio Works"), ("products[1][sku]", "SP-2"),
                     ("products[1][quantity]", "5"), ("products[1][price]", "9.75") })
            Assert.Contains($"name=\"{field.Item1}\" value=\"{field.Item2}\"", checkout);
    }
}
