using Albelio.Core.Domain.Common;
using System.Collections.Generic;

namespace Albelio.Services.Common
{
    /// <summary>
    /// Document Pdf template service interface
    /// </summary>
    public partial interface IDocumentPdfTemplateService
    {
        /// <summary>
        /// Gets a document pdf template
        /// </summary>
        /// <param name="documentPdfTemplateId">Document Pdf Template identifier</param>
        /// <returns>Document Pdf Template</returns>
        DocumentPdfTemplate GetDocumentPdfTemplateById(int documentPdfTemplateId);

        /// <summary>
        /// Gets a document pdf template by name
        /// </summary>
        /// <param name="documentPdfTemplateName">Document Pdf Template name</param>
        /// <returns>Document Pdf Template</returns>
        DocumentPdfTemplate GetDocumentPdfTemplateByName(string documentPdfTemplateName);

        /// <summary>
        /// Gets all documentPdfTemplates
        /// </summary>
        /// <returns>DocumentPdfTemplates</returns>
        IList<DocumentPdfTemplate> GetDocumentPdfTemplates();

        /// <summary>
        /// Updates a documentPdfTemplate
        /// </summary>
        /// <param name="documentPdfTemplate">Document Pdf template</param>
        void UpdateDocumentPdfTemplate(DocumentPdfTemplate documentPdfTemplate);
    }
}
