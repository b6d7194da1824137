/*
 * Admin view model for a company record, including its logo picture, descriptive text, MobilePay
 * signature and folder name, and soft-delete flag.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.UI;
using Albelio.Admin.Validators.Companies;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Company
{
    /// <summary>
    /// FluentValidation runs CompanyValidator on this model when it is validated, so the input
    /// rules live in that class and not in attributes here.
    /// </summary>
    [FluentValidation.Attributes.Validator(typeof(CompanyValidator))]
    public class CompanyModel : BaseAlbelioModel
    {
        [AlbelioResourceDisplayName("Admin.Company.Id")]
        public int Id { get; set; }

        /// <summary>
        /// Nullable, so a company can have no logo. The Picture hint selects the picture editor
        /// template.
        /// </summary>
        [UIHint("Picture")]
        [AlbelioResourceDisplayName("Admin.Company.Logo")]
        public int? PictureId { get; set; }

        [AlbelioResourceDisplayName("Admin.Company.Name")]
        public string Name { get; set; }

        /// <summary>
        /// The label key says Description, but the value is stored in Details.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Company.Description")]
        public string Details { get; set; }

        [AlbelioResourceDisplayName("Admin.Company.MobilePaySignature")]
        public string MobilePaySignature { get; set; }

        [AlbelioResourceDisplayName("Admin.Company.MobilePayFolderName")]
        public string MobilePayFolderName { get; set; }

        [AlbelioResourceDisplayName("Admin.Company.Deleted")]
        public bool Deleted { get; set; }

        /// <summary>
        /// Held as an already formatted string for display, not as a DateTime.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Company.CreatedOn")]
        public string CreatedOn { get; set; }
    }
}
