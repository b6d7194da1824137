// Stand-ins for the outside servers the telemedicine tasks call, which can't be had here, on one address
// (http://127.0.0.1:5110 unless --urls): the Drasatra appointments API under /drasatra/, the Alula scan API under
// /alula/, mobilPay's payment SOAP service at /mobilpay/api/payment2/ (its WSDL at ?wsdl) and web2sms's SMS SOAP
// service at /web2sms/api. Each accepts only the keys, users and passwords given at the start (--Drasatra:ApiKey,
// --Alula:ClientId/Secret, --MobilPay:Username/Password/Signature, --Web2sms:User/Key; the defaults are in each one's
// file) and keeps what it is sent: GET /{drasatra|alula|mobilpay|web2sms}/received lists it.
using System.Collections.Concurrent;

namespace Albelio.Stubs.Telemedicine;

public static class TelemedicineServices
{
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            builder.WebHost.UseUrls("http://127.0.0.1:5110");
        var app = builder.Build();
        Drasatra.Map(app);
        Alula.Map(app);
        SoapServices.Map(app);
        return app;
    }

    /// <summary>
    /// Whether the request carries a bearer token the service handed out
    /// </summary>
    public static bool Authorized(HttpRequest request, ConcurrentDictionary<string, DateTime> tokens)
    {
        var header = request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ") && tokens.TryGetValue(header.Substring(7), out var expires) && expires > DateTime.UtcNow;
    }

    public static void Main(string[] args) => Build(args).Run();
}
