/*
 * Converts the PDF template entity to its admin model and back, both through the generic MapTo
 * helper.
 */
using Albelio.Admin.Models.DocumentPdfTemplate;
using Albelio.Core.Domain.Common;

namespace Albelio.Admin.Extensions
{
    public static partial class MappingExtensions
    {
        #region Document PDF templates

        public static DocumentPdfTemplateModel ToModel(this DocumentPdfTemplate entity)
        {
            return entity.MapTo<DocumentPdfTemplate, DocumentPdfTemplateModel>();
        }

        /// <summary>
        /// Writes into the entity passed in rather than a new one, and returns what MapTo returns.
        /// </summary>
        public static DocumentPdfTemplate ToEntity(this DocumentPdfTemplateModel model, DocumentPdfTemplate destination)
        {
            return model.MapTo(destination);
        }

        #endregion
    }
}
