/*
 * Stores and looks up URL slugs per entity, identified by type name and id, and per language.
 * SaveSlug keeps one active record per entity and language: it deactivates the current slug, then
 * reactivates an earlier matching record or inserts a new one. Replaced slugs remain as inactive
 * rows, so GetBySlug can still resolve them to their entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Seo;

namespace Albelio.Services.Seo
{
    /// <summary>
    /// URL record (slug) service
    /// </summary>
    public partial class UrlRecordService : IUrlRecordService
    {
        private readonly IRepository<UrlRecord> _urlRecordRepository;

        public UrlRecordService(IRepository<UrlRecord> urlRecordRepository)
        {
            this._urlRecordRepository = urlRecordRepository;
        }

        public virtual string GetActiveSlug(int entityId, string entityName, int languageId)
        {
            // If several records are active the newest id wins; no match gives "" rather than
            // null.
            return _urlRecordRepository.Table
                .Where(ur => ur.EntityId == entityId && ur.EntityName == entityName && ur.LanguageId == languageId && ur.IsActive)
                .OrderByDescending(ur => ur.Id)
                .Select(ur => ur.Slug)
                .FirstOrDefault() ?? "";
        }

        public virtual UrlRecord GetBySlug(string slug)
        {
            if (string.IsNullOrEmpty(slug))
                return null;
            // Active records sort first, then the oldest id, so an old inactive slug still
            // resolves but loses to an active record with the same text.
            return _urlRecordRepository.Table.OrderByDescending(ur => ur.IsActive).ThenBy(ur => ur.Id)
                .FirstOrDefault(ur => ur.Slug == slug);
        }

        public virtual void SaveSlug<T>(T entity, string slug, int languageId) where T : BaseEntity, ISlugSupported
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            var entityName = typeof(T).Name;
            var records = _urlRecordRepository.Table
                .Where(ur => ur.EntityId == entity.Id && ur.EntityName == entityName && ur.LanguageId == languageId)
                .ToList();
            var active = records.FirstOrDefault(ur => ur.IsActive);
            // The comparison ignores case, so saving "My-Page" over an active "my-page" changes
            // nothing.
            if (active != null && active.Slug.Equals(slug, StringComparison.InvariantCultureIgnoreCase))
                return;

            // The active record is turned off before the blank check, so saving an empty or blank
            // slug leaves the entity with no active slug in that language.
            if (active != null)
            {
                active.IsActive = false;
                _urlRecordRepository.Update(active);
            }
            if (string.IsNullOrWhiteSpace(slug))
                return;

            // A slug used before is reactivated rather than duplicated; switching a, then b, then
            // a again reuses the first record.
            var earlier = records.FirstOrDefault(ur => ur.Slug.Equals(slug, StringComparison.InvariantCultureIgnoreCase));
            if (earlier != null)
            {
                earlier.IsActive = true;
                _urlRecordRepository.Update(earlier);
                return;
            }
            // Reached only when the slug is new for this entity and language.
            _urlRecordRepository.Insert(new UrlRecord
            {
                EntityId = entity.Id, EntityName = entityName, Slug = slug, LanguageId = languageId, IsActive = true
            });
        }

        public virtual IList<UrlRecord> GetUrlRecordsByEntityTypeAndId(string entityName, int entityId)
        {
            return _urlRecordRepository.Table.Where(ur => ur.EntityName == entityName && ur.EntityId == entityId).ToList();
        }

        public virtual void DeleteUrlRecords(IList<UrlRecord> urlRecords)
        {
            if (urlRecords == null)
                throw new ArgumentNullException(nameof(urlRecords));
            _urlRecordRepository.Delete(urlRecords);
        }
    }
}
