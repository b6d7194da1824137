/*
 * Reads and inserts Language rows through the repository, and announces each insert through the
 * event publisher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Events;

namespace Albelio.Services.Localization
{
    /// <summary>
    /// Language service
    /// </summary>
    public partial class LanguageService : ILanguageService
    {
        private readonly IRepository<Language> _languageRepository;
        private readonly IEventPublisher _eventPublisher;

        public LanguageService(IRepository<Language> languageRepository, IEventPublisher eventPublisher)
        {
            this._languageRepository = languageRepository;
            this._eventPublisher = eventPublisher;
        }

        public virtual IList<Language> GetAllLanguages(bool showHidden = false)
        {
            var query = _languageRepository.Table;
            if (!showHidden)
                query = query.Where(l => l.Published);
            // DisplayOrder sorts first and Id breaks ties, so languages with equal display order
            // still come in a fixed order.
            return query.OrderBy(l => l.DisplayOrder).ThenBy(l => l.Id).ToList();
        }

        public virtual Language GetLanguageById(int languageId)
        {
            // Identifier 0 means no language, so null is returned without a repository query.
            if (languageId == 0)
                return null;
            return _languageRepository.GetById(languageId);
        }

        public virtual void InsertLanguage(Language language)
        {
            if (language == null)
                throw new ArgumentNullException(nameof(language));
            _languageRepository.Insert(language);
            // Published only after the repository insert returns, so a failing insert announces
            // nothing.
            _eventPublisher.EntityInserted(language);
        }
    }
}
