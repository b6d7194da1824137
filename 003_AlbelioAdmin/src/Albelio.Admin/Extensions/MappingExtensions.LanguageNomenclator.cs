/*
 * Maps language nomenclator entities to the nutritionist language model and back. The generic
 * MapTo runs first, then Name and Code are copied by hand to and from the differently named
 * LanguageName and LanguageCode.
 */
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Core.Domain.Doctors;

namespace Albelio.Admin.Extensions
{
    public static partial class MappingExtensions
    {
        #region Language nomenclator

        public static OnlineNutritionistLanguageModel ToModel(this LanguageNomenclator entity)
        {
            var model = entity.MapTo<LanguageNomenclator, OnlineNutritionistLanguageModel>();
            model.LanguageName = entity.Name;
            model.LanguageCode = entity.Code;
            return model;
        }

        public static LanguageNomenclator ToEntity(this OnlineNutritionistLanguageModel model, LanguageNomenclator destination)
        {
            // The explicit copies come after MapTo, so they win over anything it set, and
            // destination itself is returned.
            model.MapTo(destination);
            destination.Name = model.LanguageName;
            destination.Code = model.LanguageCode;
            return destination;
        }

        #endregion
    }
}
