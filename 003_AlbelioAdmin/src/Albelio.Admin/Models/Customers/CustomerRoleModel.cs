/*
 * Holds a customer role's name for one language. AllowHtml lets a posted Name that contains markup
 * pass MVC request validation.
 */
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;

namespace Albelio.Admin.Models.Customers
{
    public partial class CustomerRoleLocalizedModel : ILocalizedModelLocal
    {
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.CustomerRoles.Fields.Name")]
        [AllowHtml]
        public string Name { get; set; }
    }
}
