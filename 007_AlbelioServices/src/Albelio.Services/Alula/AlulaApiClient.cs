/*
 * Wraps two calls to the Alula HTTP service: one starts a scan session and one reads its results.
 * Both share the one HttpClient and token owned by AlulaHttpClientHelper. The constructor
 * authenticates before any call can run, so creating a client needs the settings and a working
 * token endpoint. Both calls block on the async requests through .Result.
 */
using Newtonsoft.Json;
using Albelio.Services.Alula.ResponseModels;
using Albelio.Services.Alula.ResponseModels.Results;
using Albelio.Services.Logging;
using System;
using System.Net.Http;
using System.Text;

namespace Albelio.Services.Alula
{
    public class AlulaApiClient : IAlulaApiClient
    {
        /// <summary>
        /// Shared helper that owns the HttpClient and token; every instance gets the same object
        /// from GetInstance.
        /// </summary>
        private readonly AlulaHttpClientHelper _clientHelper;

        private readonly HttpClient _client;

        public AlulaApiClient()
        {
            _clientHelper = AlulaHttpClientHelper.GetInstance();
            _client = _clientHelper.HttpClient;

            // Adds the bearer header to the shared client, or keeps a still-valid one; it throws
            // if the token request fails, so construction fails too.
            _clientHelper.Authenticate();
        }

        /// <summary>
        /// Build Alula Scan
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public RequestScanSessionResponse RequestScanSession(RequestScanSessionModel requestModel)
        {
            // The whole model, including the nested Profile, is sent as the JSON body.
            var content = new StringContent(JsonConvert.SerializeObject(requestModel), Encoding.UTF8, "application/json");

            try
            {
                // The relative path resolves against the BaseAddress set once in
                // ConfigureHttpClient.
                var response = _client.PostAsync("Scan/RequestSession", content).Result;

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<RequestScanSessionResponse>(response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    // On a non-success status, the caller gets an object with only ErrorMessage
                    // set, so SessionId stays Guid.Empty and RedirectUrl stays null.
                    return new RequestScanSessionResponse { ErrorMessage = response.ReasonPhrase  };
                }
            }
            catch (Exception e)
            {
                // Any failure, network errors included, becomes an ErrorMessage and is never
                // rethrown.
                return new RequestScanSessionResponse { ErrorMessage = e.Message };
            }
        }

        /// <summary>
        /// Read scan results
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public ScanSessionResultsResponse GetScanSessionResults(Guid sessionId)
        {
            // This call has no try/catch, so network failures propagate to the caller, unlike
            // RequestScanSession.
            var response = _client.GetAsync($"Scan/SessionResult/{sessionId}").Result;
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ScanSessionResultsResponse>(response.Content.ReadAsStringAsync().Result);
            }
            else
                return null;
        }
    }
}
