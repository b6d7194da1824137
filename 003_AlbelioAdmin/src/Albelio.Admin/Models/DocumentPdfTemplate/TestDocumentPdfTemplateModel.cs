/*
 * Form input for a template test. It carries a language id and three record ids as plain ints, and
 * no validator is attached, so a field that is not posted stays at 0.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.DocumentPdfTemplate
{
    public partial class TestDocumentPdfTemplateModel : BaseAlbelioEntityModel
    {
        public TestDocumentPdfTemplateModel()
        {
        }

        public int LanguageId { get; set; }
        
        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfTemplates.Test.ConsultationId")]
        public int ConsultationId { get; set; }

        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfTemplates.Test.QuestionnaireTemplateId")]
        public int QuestionnaireTemplateId { get; set; }
        
        [AlbelioResourceDisplayName("Admin.ContentManagement.DocumentPdfTemplates.Test.MedicalDocumentQuestionnaireId")]
        public int MedicalDocumentQuestionnaireId { get; set; }
    }
}
