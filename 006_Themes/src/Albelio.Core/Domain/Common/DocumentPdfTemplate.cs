using System;
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Common
{
    /// <summary>
    /// Represents the template of a generated PDF document (medical report, medical document, proforma invoice):
    /// header, body and footer with %Tokens%
    /// </summary>
    public partial class DocumentPdfTemplate : BaseEntity, ILocalizedEntity
    {
        public string Name { get; set; }

        public string Header { get; set; }

        public string Body { get; set; }

        public string Footer { get; set; }

        public DateTime LastUpdatedOnUtc { get; set; }
    }
}
