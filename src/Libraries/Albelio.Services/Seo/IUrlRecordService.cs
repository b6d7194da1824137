using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Seo;

namespace Albelio.Services.Seo
{
    /// <summary>
    /// URL record (slug) service
    /// </summary>
    public partial interface IUrlRecordService
    {
        /// <summary>
        /// Gets the active slug of an entity in a language ("" for none)
        /// </summary>
        string GetActiveSlug(int entityId, string entityName, int languageId);

        /// <summary>
        /// Gets the URL record of a slug
        /// </summary>
        UrlRecord GetBySlug(string slug);

        /// <summary>
        /// Saves the slug of an entity in a language: the earlier one is kept inactive
        /// </summary>
        void SaveSlug<T>(T entity, string slug, int languageId) where T : BaseEntity, ISlugSupported;

        IList<UrlRecord> GetUrlRecordsByEntityTypeAndId(string entityName, int entityId);

        void DeleteUrlRecords(IList<UrlRecord> urlRecords);
    }
}
