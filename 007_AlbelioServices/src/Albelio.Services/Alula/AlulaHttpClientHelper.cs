/*
 * Holds one process-wide HttpClient for the Alula API, plus the bearer token it sends. The first
 * GetInstance call reads the API URL from settings and sets the base address and JSON Accept
 * header. Authenticate then fetches a token only when the cached one is missing, near expiry or
 * not yet on the client, and stores it in the Authorization header. The client, token and lock are
 * static, so every caller shares the same header state.
 */
using Newtonsoft.Json;
using Albelio.Core.Infrastructure;
using Albelio.Services.Alula.RequestModels;
using Albelio.Services.Configuration;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Albelio.Services.Alula
{
    public class AlulaHttpClientHelper
    {
        private static AlulaHttpClientHelper httpClientHelper;
        private readonly ISettingService _settingService;

        /// <summary>
        /// Static so that all instances and requests reuse one connection pool and one set of
        /// default headers.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();
        public HttpClient HttpClient
        {
            get
            {
                return _httpClient;
            }
        }

        /// <summary>
        /// A single token object is updated in place rather than replaced, so the AuthToken
        /// property always returns the same reference.
        /// </summary>
        private static readonly AlulaAuthToken _authToken = new AlulaAuthToken();
        /// <summary>
        /// Serializes token checks and refreshes, so two callers never request tokens at the same
        /// time.
        /// </summary>
        private static readonly object _authLock = new object();
        public AlulaAuthToken AuthToken
        {
            get
            {
                return _authToken;
            }
        }

        private AlulaHttpClientHelper()
        {
            _settingService = EngineContext.Current.Resolve<ISettingService>();

            // The static client may already have been configured, and a BaseAddress can only be
            // set before the client sends its first request.
            if (_httpClient.BaseAddress == null)
            {
                ConfigureHttpClient();
            }
        }

        /// <summary>
        /// Lazily creates the one helper; later calls return the cached instance and its settings
        /// service.
        /// </summary>
        public static AlulaHttpClientHelper GetInstance()
        {
            if (httpClientHelper == null)
            {
                httpClientHelper = new AlulaHttpClientHelper();
                return httpClientHelper;
            }
            else
            {
                return httpClientHelper;
            }
        }

        /// <summary>
        /// While not expired, we'll avoid authenticating again
        /// </summary>
        public void Authenticate()
        {
            lock (_authLock)
            {
                // Extra protection security: if credentials expired or about to expire, authenticate again
                bool auth = true;
                if (!string.IsNullOrWhiteSpace(_authToken.AccessToken) && _authToken.ExpiresAtUtc != null)
                {
                    // A token is reused only if at least ten minutes remain and the header is set.
                    // For example, with expiry at 12:30 it is reused at 12:15 (12:25 is not past
                    // 12:30) but refreshed at 12:21 (12:31 is past it).
                    if (DateTime.UtcNow.AddMinutes(10) <= _authToken.ExpiresAtUtc && _httpClient.DefaultRequestHeaders.Authorization != null)
                    {
                        auth = false;
                    }
                }

                if (auth)
                {
                    var requestModel = new RequestAccessTokenModel
                    {
                        ClientId = _settingService.GetSettingByKey<string>("Alula.Settings.ClientId"),
                        Secret = _settingService.GetSettingByKey<string>("Alula.Settings.Secret")
                    };
                    var content = new StringContent(JsonConvert.SerializeObject(requestModel), Encoding.UTF8, "application/json");
                    var response = _httpClient.PostAsync("Token/AccessToken", content).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        // Deserializing ExpiresIn runs its setter, which stamps ExpiresAtUtc as
                        // now plus that many seconds; that computed time is what gets copied
                        // below.
                        var authToken = JsonConvert.DeserializeObject<AlulaAuthToken>(response.Content.ReadAsStringAsync().Result);
                        _authToken.AccessToken = authToken.AccessToken.ToString();
                        _authToken.TokenType = authToken.TokenType.ToString();
                        _authToken.ExpiresAtUtc = authToken.ExpiresAtUtc;

                        // Replaces the default header, so every later request on the shared client
                        // carries the new token.
                        _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(_authToken.TokenType, _authToken.AccessToken);
                    }
                    else
                    {
                        // A failed token request throws, and the cached token and header stay as
                        // they were.
                        throw new Exception(response.ReasonPhrase);
                    }
                }
            }
        }


        private void ConfigureHttpClient()
        {
            // The IsProduction flag picks the production URL or the UAT URL; new Uri throws if the
            // chosen setting is empty or malformed.
            var apiUrl = _settingService.GetSettingByKey<bool>("Alula.Settings.Environment.IsProduction") ?
                             _settingService.GetSettingByKey<string>("Alula.Settings.ApiUrl.Production") :
                             _settingService.GetSettingByKey<string>("Alula.Settings.ApiUrl.UAT");

            _httpClient.BaseAddress = new Uri(apiUrl);
            // Clearing first ensures JSON is the only accepted media type.
            _httpClient.DefaultRequestHeaders.Accept.Clear();
            _httpClient.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));
        }

    }
}
