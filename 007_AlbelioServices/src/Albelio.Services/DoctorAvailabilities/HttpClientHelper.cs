/*
 * Shares one HttpClient and one AuthToken across the process through static fields, so every
 * instance works on the same client. That holds whether the instance was built with an injected
 * setting service or through GetInstance. Construction sets the base address and a JSON Accept
 * header, but only while no base address has been set yet. Authenticate must run before calls that
 * need authorization. Under a lock it keeps a token that stays valid for at least another hour.
 * Otherwise it adds the API key header, posts to the authenticate endpoint, stores the token with
 * its expiry converted to UTC, and sets the Bearer header.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;
using Albelio.Services.Helpers;

namespace Albelio.Services.DoctorAvailabilities
{
    public class HttpClientHelper
    {
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly ISettingService _settingService;
        /// <summary>
        /// Static and mutated in place by Authenticate under _authLock, so every instance sees the
        /// same token.
        /// </summary>
        private static readonly AuthToken _authToken = new AuthToken();
        /// <summary>
        /// Base address and default headers set on this client apply to every caller in the
        /// process.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();
        private static HttpClientHelper httpClientHelper;
        /// <summary>
        /// Keeps concurrent Authenticate calls from posting for tokens or editing the default
        /// headers at the same time.
        /// </summary>
        private static readonly object _authLock = new object();

        public HttpClient HttpClient
        {
            get { return _httpClient; }
        }

        public AuthToken AuthToken
        {
            get { return _authToken; }
        }

        public HttpClientHelper(ISettingService settingService)
        {
            this._settingService = settingService;
            _dateTimeHelper = EngineContext.Current.Resolve<IDateTimeHelper>();

            // Only the first instance configures the shared client, because HttpClient rejects
            // changes to BaseAddress once it has sent a request.
            if (_httpClient.BaseAddress == null)
            {
                ConfigureHttpClient();
            }
        }

        private HttpClientHelper()
        {
            if (_settingService == null)
            {
                _settingService = EngineContext.Current.Resolve<ISettingService>();
            }

            _dateTimeHelper = EngineContext.Current.Resolve<IDateTimeHelper>();

            if (_httpClient.BaseAddress == null)
            {
                ConfigureHttpClient();
            }
        }

        /// <summary>
        /// Creates the instance on first use with the parameterless constructor, which resolves its
        /// services from EngineContext.
        /// </summary>
        public static HttpClientHelper GetInstance()
        {
            if (httpClientHelper == null)
            {
                httpClientHelper = new HttpClientHelper();
                return httpClientHelper;
            }
            return httpClientHelper;
        }

        public void Authenticate()
        {
            lock (_authLock)
            {
                // Reuses the token only if it expires at least 60 minutes from now in UTC. For
                // example, with an expiry of 14:30 and a current time of 13:45, the check compares
                // 14:45 with 14:30, so a new token is fetched.
                if (_authToken.Value != null && _authToken.ExpiresAt != null && DateTime.UtcNow.AddMinutes(60) <= _authToken.ExpiresAt.Value)
                {
                    // If the Authorization header was never set, control falls through and
                    // re-authenticates even though the stored token is still fresh.
                    if (_httpClient.DefaultRequestHeaders.Authorization != null)
                    {
                        return ;
                    }
                }

                // add key
                if (!_httpClient.DefaultRequestHeaders.Contains("x-api-key"))
                {
                    _httpClient.DefaultRequestHeaders.Add("x-api-key", _settingService.GetSettingByKey<string>("drasatrasettings.DrasatraAuthKey"));
                }

                // get token
                Task<HttpResponseMessage> response = System.Threading.Tasks.Task.Run(() => _httpClient.PostAsync("authenticate", null));
                response.Wait();
                HttpResponseMessage httpResponseMessage = response.Result;

                // parse response
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    JObject j = JObject.Parse(httpResponseMessage.Content.ReadAsStringAsync().Result);
                    _authToken.Value = j["token"].ToString();
                    DateTime apiDate;

                    // Tries a slash-separated format with a two-digit hour first. The fallback
                    // turns dots into slashes and accepts a one-digit hour. If both parses fail,
                    // apiDate stays DateTime.MinValue.
                    if (!DateTime.TryParseExact(j["expires_at"].ToString(), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out apiDate))
                    {
                        DateTime.TryParseExact(j["expires_at"].ToString().Replace(".", "/"), "dd/MM/yyyy H:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out apiDate);
                    }
                    // convert local to utc
                    _authToken.ExpiresAt = _dateTimeHelper.ConvertToUtcTime(apiDate, _dateTimeHelper.CurrentTimeZone);
                    // Because the client is shared, this header applies to every later request
                    // from any instance.
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _authToken.Value);
                }
                else
                {
                    // On a non-success status, the token value and expiry keep their previous
                    // contents.
                    throw new Exception(httpResponseMessage.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Relative request paths such as "authenticate" resolve against this base. The Uri
        /// constructor throws if the setting is not an absolute URL.
        /// </summary>
        private void ConfigureHttpClient()
        {
            var apiurl = _settingService.GetSettingByKey<string>("drasatrasettings.DrasatraApiUrl");
            _httpClient.BaseAddress = new Uri(apiurl);
            _httpClient.DefaultRequestHeaders.Accept.Clear();
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }
    }
}
