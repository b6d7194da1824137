/*
 * Edit model for a PDF document template: header, body and footer text, the tokens allowed in
 * them, a name, an active flag and the last update time. The Validator attribute links it to
 * DocumentPdfTemplateValidator, which FluentValidation runs when MVC binds the posted form.
 * Translated header, body and footer text goes in Locales, with one
 * DocumentPdfTemplateLocalizedModel per language. Name, AllowedTokens, IsActive and
 * LastUpdatedOnUtc exist only on the main model.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using FluentValidation.Attributes;
using Albelio.Admin.Validators.Documents;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.DocumentPdfTemplate
{
    [Validator(typeof(DocumentPdfTemplateValidator))]
    public partial class DocumentPdfTemplateModel : BaseAlbelioEntityModel, ILocalizedModel<DocumentPdfTemplateLocalizedModel>
    {
        public DocumentPdfTemplateModel()
        {
            // Locales starts as an empty list rather than null, so views and mapping code can loop
            // over it for a new template without checking for null.
            Locales = new List<DocumentPdfTemplateLocalizedModel>();
        }

        #region Properties

        /// <summary>
        /// This field has no AllowHtml, so MVC request validation rejects markup posted in it,
        /// unlike the header, body and footer.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfPdfTemplate.Fields.AllowedTokens")]
        public string AllowedTokens { get; set; }

        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfPdfTemplate.Fields.Name")]
        [AllowHtml]
        public string Name { get; set; }

        /// <summary>
        /// AllowHtml lets the header, body and footer, both here and in each locale, carry HTML
        /// markup past MVC request validation.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfTemplate.Fields.Header")]
        [AllowHtml]
        public string Header { get; set; }

        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfTemplate.Fields.Body")]
        [AllowHtml]
        public string Body { get; set; }

        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfTemplate.Fields.Footer")]
        [AllowHtml]
        public string Footer { get; set; }

        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfTemplate.Fields.IsActive")]
        [AllowHtml]
        public bool IsActive { get; set; }

        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfTemplate.Fields.LastUpdatedOnUtc")]
        [AllowHtml]
        public DateTime LastUpdatedOnUtc { get; set; }
        #endregion

        //locales
        public IList<DocumentPdfTemplateLocalizedModel> Locales { get; set; }
    }

    

    public partial class DocumentPdfTemplateLocalizedModel : ILocalizedModelLocal
    {
        /// <summary>
        /// Identifies the language whose Header, Body and Footer this entry replaces.
        /// </summary>
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfTemplate.Fields.Header")]
        [AllowHtml]
        public string Header { get; set; }

        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfTemplate.Fields.Body")]
        [AllowHtml]
        public string Body { get; set; }

        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfTemplate.Fields.Footer")]
        [AllowHtml]
        public string Footer { get; set; }
    }
}
