using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Albelio.Core;
using Albelio.Core.Domain.Seo;
using Albelio.Core.Infrastructure;

namespace Albelio.Services.Seo
{
    /// <summary>
    /// Search engine friendly names (slugs)
    /// </summary>
    public static class SeoExtensions
    {
        /// <summary>
        /// Gets the slug of an entity in a language; with returnDefaultValue, the one of the standard language (0) where there is none
        /// </summary>
        public static string GetSeName<T>(this T entity, int languageId = 0, bool returnDefaultValue = true,
            bool ensureTwoPublishedLanguages = true) where T : BaseEntity, ISlugSupported
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            var urlRecordService = EngineContext.Current.Resolve<IUrlRecordService>();
            var seName = languageId > 0 ? urlRecordService.GetActiveSlug(entity.Id, typeof(T).Name, languageId) : "";
            if (string.IsNullOrEmpty(seName) && (returnDefaultValue || languageId == 0))
                seName = urlRecordService.GetActiveSlug(entity.Id, typeof(T).Name, 0);
            return seName;
        }

        /// <summary>
        /// Makes a valid slug of the given one (or, where it is empty, of the name) that no other entity has
        /// </summary>
        public static string ValidateSeName<T>(this T entity, string seName, string name, bool ensureNotEmpty)
            where T : BaseEntity, ISlugSupported
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            if (string.IsNullOrWhiteSpace(seName) && !string.IsNullOrWhiteSpace(name))
                seName = name;
            seName = GetSeName(seName);
            if (string.IsNullOrWhiteSpace(seName) && ensureNotEmpty)
                seName = entity.Id.ToString();

            var urlRecordService = EngineContext.Current.Resolve<IUrlRecordService>();
            var candidate = seName;
            for (var i = 2; ; i++)
            {
                var record = urlRecordService.GetBySlug(candidate);
                if (record == null || (record.EntityId == entity.Id && record.EntityName == typeof(T).Name))
                    return candidate;
                candidate = $"{seName}-{i}";
            }
        }

        /// <summary>
        /// Turns a name into a slug: lower case letters and digits, words joined by "-"
        /// </summary>
        public static string GetSeName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;

            var normalized = name.Trim().ToLowerInvariant().Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder();
            foreach (var c in normalized.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark))
            {
                var ch = c == 'đ' ? 'd' : c;
                if ((ch >= 'a' && ch <= 'z') || char.IsDigit(ch))
                    sb.Append(ch);
                else if (sb.Length > 0 && sb[sb.Length - 1] != '-')
                    sb.Append('-');
            }
            return sb.ToString().Trim('-');
        }
    }
}
