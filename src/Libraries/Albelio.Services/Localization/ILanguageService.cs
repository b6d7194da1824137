/*
 * Reads and adds languages: all of them (published ones only unless showHidden), one by its
 * identifier, or a new insert.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Localization;

namespace Albelio.Services.Localization
{
    /// <summary>
    /// Language service
    /// </summary>
    public partial interface ILanguageService
    {
        IList<Language> GetAllLanguages(bool showHidden = false);

        Language GetLanguageById(int languageId);

        void InsertLanguage(Language language);
    }
}
