using System.Collections.Generic;

namespace Albelio.Web.Framework.Localization
{
    /// <summary>
    /// A model with values per language
    /// </summary>
    public interface ILocalizedModel<TLocalizedModel>
    {
        IList<TLocalizedModel> Locales { get; set; }
    }

    /// <summary>
    /// The values of a model in one language
    /// </summary>
    public interface ILocalizedModelLocal
    {
        int LanguageId { get; set; }
    }
}
