/*
 * Holds the client id and secret sent when requesting an access token.
 */
namespace Albelio.Services.Alula.RequestModels
{
    public class RequestAccessTokenModel
    {
        public string ClientId { get; set; }
        public string Secret { get; set; }
    }
}
