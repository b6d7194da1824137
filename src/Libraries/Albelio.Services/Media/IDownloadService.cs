/*
 * Declares looking up a download by its GUID and inserting a new download.
 */
using System;
using Albelio.Core.Domain.Media;

namespace Albelio.Services.Media
{
    /// <summary>
    /// Download service interface
    /// </summary>
    public partial interface IDownloadService
    {
        Download GetDownloadByGuid(Guid downloadGuid);

        void InsertDownload(Download download);
    }
}
