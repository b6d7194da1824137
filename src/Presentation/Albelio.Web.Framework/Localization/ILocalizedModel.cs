using System.Collections.Generic;

namespace Albelio.Web.Framework.Localization
{
    /// <summary>
    /// A model with values in each language (its locales)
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
