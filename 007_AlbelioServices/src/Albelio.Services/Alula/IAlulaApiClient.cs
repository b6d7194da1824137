/*
 * Contract for requesting a scan session and for fetching scan results by a Guid, such as the
 * returned SessionId.
 */
using Albelio.Services.Alula.ResponseModels;
using Albelio.Services.Alula.ResponseModels.Results;
using System;

namespace Albelio.Services.Alula
{
    public interface IAlulaApiClient
    {
        RequestScanSessionResponse RequestScanSession(RequestScanSessionModel requestModel);
        ScanSessionResultsResponse GetScanSessionResults(Guid seddionId);
    }
}
