/*
 * Supplies a WebClient whose HTTP requests close their connection after each response instead of
 * reusing it.
 */
using System;
using System.ComponentModel;
using System.Net;

namespace Albelio.Plugin.Payments.SwissQrBill
{
    [DesignerCategory("Code")]
    public class NoKeepAliveWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address) as HttpWebRequest;
            // Requests that are not HTTP are returned unchanged.
            if (request != null)
                request.KeepAlive = false;

            return request;
        }
    }
}
