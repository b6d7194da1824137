using System.Text.RegularExpressions;
using Albelio.Host4;
using Microsoft.AspNetCore.Mvc.Testing;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Albelio.Plugins.Tests;

/// <summary>
/// The host stand-in with its plug-ins, started afresh, signed in as the given customer
/// </summary>
public class Host : WebApplicationFactory<Program>
{
    private readonly string _signedInCustomerEmail;

    public Host(string signedInCustomerEmail = "admin@albelio.local")
    {
        _signedInCustomerEmail = signedInCustomerEmail;
        // WebApplicationFactory reads this variable, named after the assembly Albelio.Host4, as
        // the content root. It is process-wide, so tests must not run in parallel.
        Environment.SetEnvironmentVariable("ASPNETCORE_TEST_CONTENTROOT_ALBELIO_HOST4", Platform.ContentRoot);
    }

    protected override void ConfigureWebHost(Microsoft.AspNetCore.Hosting.IWebHostBuilder builder)
    {
        // This reaches the host's configuration, so each Host signs in as its own customer.
        builder.UseSetting("SignedInCustomerEmail", _signedInCustomerEmail);
    }

    /// <summary>
    /// Posts fields (and a file) to an action, with the anti-forgery token of the page that holds its form
    /// </summary>
    public static Task<HttpResponseMessage> PostAsync(HttpClient client, string pageUrl, string actionUrl,
        (string Name, byte[] Bytes)? file, params (string Name, string Value)[] fields) =>
        PostAsync(client, pageUrl, actionUrl, "videoFile", file, fields);

    /// <summary>
    /// Posts fields and a file in the named form field
    /// </summary>
    public static async Task<HttpResponseMessage> PostAsync(HttpClient client, string pageUrl, string actionUrl,
        string fileField, (string Name, byte[] Bytes)? file, params (string Name, string Value)[] fields)
    {
        var page = await client.GetStringAsync(pageUrl);
        // The pattern needs name, type and value in that order; otherwise the token is empty. The
        // client keeps the matching cookie from the GET above.
        var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        var content = new MultipartFormDataContent { { new StringContent(token), "__RequestVerificationToken" } };
        foreach (var (name, value) in fields)
            content.Add(new StringContent(value), name);
        if (file.HasValue)
            content.Add(new ByteArrayContent(file.Value.Bytes), fileField, file.Value.Name);
        return await client.PostAsync(actionUrl, content);
    }
}
