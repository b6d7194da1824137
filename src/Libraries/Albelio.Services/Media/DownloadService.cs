/*
 * Finds downloads by GUID and inserts new ones, publishing an inserted event after each insert.
 */
using System;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Media;
using Albelio.Services.Events;

namespace Albelio.Services.Media
{
    /// <summary>
    /// Download service: files kept in the database
    /// </summary>
    public partial class DownloadService : IDownloadService
    {
        private readonly IRepository<Download> _downloadRepository;
        private readonly IEventPublisher _eventPublisher;

        public DownloadService(IRepository<Download> downloadRepository, IEventPublisher eventPublisher)
        {
            this._downloadRepository = downloadRepository;
            this._eventPublisher = eventPublisher;
        }

        public virtual Download GetDownloadByGuid(Guid downloadGuid)
        {
            // An empty GUID returns null without querying the repository.
            if (downloadGuid == Guid.Empty)
                return null;
            // If several downloads share the GUID, one of them is returned.
            return _downloadRepository.Table.FirstOrDefault(d => d.DownloadGuid == downloadGuid);
        }

        public virtual void InsertDownload(Download download)
        {
            if (download == null)
                throw new ArgumentNullException(nameof(download));
            _downloadRepository.Insert(download);
            // Published after the repository insert, so a failing insert publishes nothing.
            _eventPublisher.EntityInserted(download);
        }
    }
}
