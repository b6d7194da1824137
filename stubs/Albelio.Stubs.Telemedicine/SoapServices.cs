// Stand-ins for two SOAP services (outside servers): mobilPay's payment service (its WSDL at
// /mobilpay/api/payment2/?wsdl, with the address it is served at; logIn opens a session for the user and password it is
// given, expire expires the payment of an order in an open session with the signature it is given) and web2sms's SMS
// service (/web2sms/api: sendSmsAuthKey takes a message to send with the user and key it is given, checkStatus answers
// whether a message id was taken, showIp the caller's address). Others are refused with a SOAP fault. The accepted values:
// --MobilPay:Username (albelio), --MobilPay:Password (mobilpay-secret), --MobilPay:Signature (ALB1-2345),
// --Web2sms:User (albelio), --Web2sms:Key (web2sms-key).
using System.Collections.Concurrent;
using System.Xml.Linq;

namespace Albelio.Stubs.Telemedicine;

public static class SoapServices
{
    private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    private const string PaymentNamespace = "urn:PaymentService";
    private const string SmsNamespace = "https://www.web2sms.ro/api";

    /// <summary>
    /// The operation element of a SOAP request and its values (by local name)
    /// </summary>
    private static async Task<(string Operation, Dictionary<string, string> Values)> Read(HttpRequest request)
    {
        var operation = XDocument.Parse(await new StreamReader(request.Body).ReadToEndAsync()).Descendants(Soap + "Body").Elements().First();
        return (operation.Name.LocalName, operation.Descendants().Where(e => !e.HasElements).GroupBy(e => e.Name.LocalName).ToDictionary(g => g.Key, g => g.First().Value));
    }

    /// <summary>
    /// A SOAP answer: the wrapper element and its children in the service's namespace
    /// </summary>
    private static IResult Answer(XNamespace ns, string wrapper, XElement content) =>
        Results.Text(new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName),
            new XElement(Soap + "Body", new XElement(ns + wrapper, content)))).ToString(), "text/xml; charset=utf-8");

    private static IResult Fault(string message) =>
        Results.Text(new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName), new XElement(Soap + "Body", new XElement(Soap + "Fault",
            new XElement("faultcode", "s:Client"), new XElement("faultstring", message))))).ToString(), "text/xml; charset=utf-8", statusCode: 500);

    public static void Map(WebApplication app)
    {
        XNamespace payment = PaymentNamespace, sms = SmsNamespace;
        var config = app.Configuration;
        var (user, password, signature) = (config["MobilPay:Username"] ?? "albelio", config["MobilPay:Password"] ?? "mobilpay-secret", config["MobilPay:Signature"] ?? "ALB1-2345");
        var (smsUser, smsKey) = (config["Web2sms:User"] ?? "albelio", config["Web2sms:Key"] ?? "web2sms-key");
        var sessions = new ConcurrentDictionary<string, string>();
        var paymentCalls = new ConcurrentQueue<object>();
        var messages = new ConcurrentQueue<Dictionary<string, string>>();

        app.MapGet("/mobilpay/api/payment2/", (HttpRequest request) =>
            Results.Text(PaymentWsdl.Replace("@@ADDRESS@@", $"{request.Scheme}://{request.Host}/mobilpay/api/payment2/"), "text/xml; charset=utf-8"));

        app.MapPost("/mobilpay/api/payment2/", async (HttpRequest request) =>
        {
            var (operation, values) = await Read(request);
            values.TryGetValue("username", out var username);
            paymentCalls.Enqueue(new { Operation = operation, Values = values.Where(v => v.Key != "password").ToDictionary(v => v.Key, v => v.Value), At = DateTime.UtcNow });
            switch (operation)
            {
                case "logIn":
                    if (username != user || values.GetValueOrDefault("password") != password)
                        return Fault("login failed");
                    var id = Guid.NewGuid().ToString("N");
                    sessions[id] = username;
                    return Answer(payment, "logInResult", new XElement(payment + "logInReturn", new XElement(payment + "id", id)));
                case "expire":
                    if (values.GetValueOrDefault("signature") != signature)
                        return Fault("invalid signature");
                    var known = values.TryGetValue("sessionId", out var sessionId) && sessions.ContainsKey(sessionId);
                    return Answer(payment, "expireResult", new XElement(payment + "expireReturn",
                        new XElement(payment + "code", known ? 0 : 1), new XElement(payment + "message", known ? "gwApproved" : "invalid session")));
                default:
                    return Fault("unknown operation " + operation);
            }
        });
        app.MapGet("/mobilpay/received", () => Results.Json(paymentCalls.ToArray()));

        app.MapPost("/web2sms/api", async (HttpRequest request) =>
        {
            var (operation, values) = await Read(request);
            switch (operation)
            {
                case "sendSmsAuthKey":
                    if (string.IsNullOrEmpty(values.GetValueOrDefault("authKey")) || string.IsNullOrEmpty(values.GetValueOrDefault("recipient")))
                        return Fault("authentication key and recipient required");
                    if (values.GetValueOrDefault("username") != smsUser || values["authKey"] != smsKey)
                        return Fault("authentication failed");
                    values["id"] = Guid.NewGuid().ToString("N");
                    values.Remove("authKey");
                    messages.Enqueue(values);
                    return Answer(sms, "sendSmsAuthKeyResponse", new XElement(sms + "id", values["id"]));
                case "checkStatus":
                    var sent = messages.Any(m => m["id"] == values.GetValueOrDefault("messageId"));
                    return Answer(sms, "checkStatusResponse", new XElement(sms + "status", sent ? "sent" : "unknown"));
                case "showIp":
                    return Answer(sms, "showIpResponse", new XElement(sms + "return", request.HttpContext.Connection.RemoteIpAddress?.ToString()));
                default:
                    return Fault("unknown operation " + operation);
            }
        });
        app.MapGet("/web2sms/received", () => Results.Json(messages.ToArray()));
    }

    private const string PaymentWsdl = """
        <?xml version="1.0" encoding="utf-8"?>
        <definitions name="PaymentService" targetNamespace="urn:PaymentService" xmlns:tns="urn:PaymentService" xmlns:soap="http://schemas.xmlsoap.org/wsdl/soap/"
                     xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns="http://schemas.xmlsoap.org/wsdl/">
          <types>
            <xsd:schema targetNamespace="urn:PaymentService" elementFormDefault="qualified">
              <xsd:complexType name="logInRequest"><xsd:sequence><xsd:element name="username" type="xsd:string"/><xsd:element name="password" type="xsd:string"/></xsd:sequence></xsd:complexType>
              <xsd:complexType name="logInResponse"><xsd:sequence><xsd:element name="id" type="xsd:string"/></xsd:sequence></xsd:complexType>
              <xsd:complexType name="expireRequest"><xsd:sequence><xsd:element name="sessionId" type="xsd:string"/><xsd:element name="signature" type="xsd:string"/>
                <xsd:element name="orderId" type="xsd:string"/><xsd:element name="reason" type="xsd:string" nillable="true"/></xsd:sequence></xsd:complexType>
              <xsd:complexType name="expireResponse"><xsd:sequence><xsd:element name="code" type="xsd:int"/><xsd:element name="message" type="xsd:string"/></xsd:sequence></xsd:complexType>
              <xsd:element name="logIn"><xsd:complexType><xsd:sequence><xsd:element name="request" type="tns:logInRequest"/></xsd:sequence></xsd:complexType></xsd:element>
              <xsd:element name="logInResult"><xsd:complexType><xsd:sequence><xsd:element name="logInReturn" type="tns:logInResponse"/></xsd:sequence></xsd:complexType></xsd:element>
              <xsd:element name="expire"><xsd:complexType><xsd:sequence><xsd:element name="request" type="tns:expireRequest"/></xsd:sequence></xsd:complexType></xsd:element>
              <xsd:element name="expireResult"><xsd:complexType><xsd:sequence><xsd:element name="expireReturn" type="tns:expireResponse"/></xsd:sequence></xsd:complexType></xsd:element>
            </xsd:schema>
          </types>
          <message name="logInIn"><part name="parameters" element="tns:logIn"/></message>
          <message name="logInOut"><part name="parameters" element="tns:logInResult"/></message>
          <message name="expireIn"><part name="parameters" element="tns:expire"/></message>
          <message name="expireOut"><part name="parameters" element="tns:expireResult"/></message>
          <portType name="PaymentPort">
            <operation name="logIn"><input message="tns:logInIn"/><output message="tns:logInOut"/></operation>
            <operation name="expire"><input message="tns:expireIn"/><output message="tns:expireOut"/></operation>
          </portType>
          <binding name="PaymentBinding" type="tns:PaymentPort">
            <soap:binding style="document" transport="http://schemas.xmlsoap.org/soap/http"/>
            <operation name="logIn"><soap:operation soapAction="urn:PaymentService#logIn"/><input><soap:body use="literal"/></input><output><soap:body use="literal"/></output></operation>
            <operation name="expire"><soap:operation soapAction="urn:PaymentService#expire"/><input><soap:body use="literal"/></input><output><soap:body use="literal"/></output></operation>
          </binding>
          <service name="PaymentService"><port name="PaymentPort" binding="tns:PaymentBinding"><soap:address location="@@ADDRESS@@"/></port></service>
        </definitions>
        """;
}
