/*
 * Runs the partner admin and public controllers inside request scopes. Save posts a partner as the
 * JSON text of a "model" form field, with optional uploaded files, and returns the id the admin
 * controller answers with. The first test checks that the admin search, the public listing and the
 * stored logo agree with what was saved. The second runs the admin authorization attribute for
 * three sign-ins, then checks that a plain customer can neither change nor delete a partner.
 */
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Infrastructure.Installation;
using Albelio.Web.Models.Partner;
using Autofac;
using Xunit;
using AdminPartnerController = Albelio.Admin.Controllers.PartnerController;
using PublicPartnerController = Albelio.Web.Controllers.PartnerController;

namespace Albelio.Tests
{
    public class PartnerTests
    {
        /// <summary>
        /// Logo content saved with the published partner; the first test reads the stored file back
        /// and compares it with these bytes.
        /// </summary>
        private static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 };

        /// <summary>
        /// The title goes into the JSON text as it stands, so it must hold no quote or backslash;
        /// the JsonResult's Data is the saved partner's id.
        /// </summary>
        private static int Save(string title, bool published, params System.Web.HttpPostedFileBase[] files)
        {
            using (var scope = Program.BeginRequest())
            {
                var form = new NameValueCollection
                {
                    ["model"] = "{\"Id\":0,\"Title\":\"" + title + "\",\"LinkUrl\":\"http://partner.test\",\"LanguageId\":1,\"DisplayNumber\":1,\"Published\":" +
                        published.ToString().ToLower() + ",\"IsActive\":true}"
                };
                var result = (JsonResult)Program.Controller<AdminPartnerController>(scope, form, files).SavePartner();
                return (int)result.Data;
            }
        }

        [Fact]
        public void Published_partner_with_logo_is_listed_on_the_public_page_and_unpublished_one_is_not()
        {
            var published = Save("Published Partner", true, Program.File("logo.png", "", Png));
            Save("Hidden Partner", false);

            using (var scope = Program.BeginRequest())
            {
                var admin = Program.Controller<AdminPartnerController>(scope);
                // The keyword is lower case while the title is not, so this finds the partner only
                // if the admin search ignores case; the hidden partner's title doesn't contain the
                // keyword.
                var grid = (DataSourceResult)((JsonResult)admin.List(new DataSourceRequest(), new Albelio.Admin.Models.Partner.PartnerModel { KeyWork = "published partner", LanguageId = 1 })).Data;
                Assert.Equal(new[] { published }, grid.Data.Cast<Albelio.Core.Domain.Partner.PartnerViewModel>().Select(p => p.Id));

                var page = (PagedList.IPagedList<PartnerModel>)((ViewResult)Program.Controller<PublicPartnerController>(scope).Partner(null)).Model;
                // Only titles ending in "Partner" are kept, so partners saved by other tests don't
                // count; Single then shows the hidden one is absent.
                var shown = page.Where(p => p.Title.EndsWith("Partner")).ToList();
                Assert.Equal("Published Partner", Assert.Single(shown).Title);
                // UrlImage is prefixed with "~" so MapPath resolves it from the app root to the
                // stored file.
                Assert.Equal(Png, File.ReadAllBytes(CommonHelper.MapPath("~" + shown[0].UrlImage)));
            }
        }

        [Fact]
        public void Admin_area_lets_in_only_customers_with_the_admin_permission()
        {
            // Program.Start runs before each sign-in; a null Result means the attribute let the
            // request through, HttpUnauthorizedResult that it refused it.
            AuthorizationContext Authorize(string email)
            {
                Program.Start();
                Program.SignIn(email);
                using (var scope = Program.BeginRequest())
                {
                    var context = new AuthorizationContext { Controller = Program.Controller<AdminPartnerController>(scope) };
                    // Gives the attribute the same HttpContext as the controller's request.
                    context.HttpContext = context.Controller.ControllerContext.HttpContext;
                    new AdminAuthorizeAttribute().OnAuthorization(context);
                    return context;
                }
            }

            Assert.IsType<HttpUnauthorizedResult>(Authorize(InstallationService.CustomerEmail).Result);
            Assert.Null(Authorize(InstallationService.AdminEmail).Result);
            Assert.IsType<HttpUnauthorizedResult>(Authorize("nobody@albelio.local").Result);
            Program.SignIn(InstallationService.AdminEmail);

            //saving and deleting a partner needs the content permission as well
            var kept = Save("Kept", false);
            Program.SignIn(InstallationService.CustomerEmail);
            try
            {
                using (var scope = Program.BeginRequest())
                {
                    var form = new NameValueCollection { ["model"] = "{\"Id\":" + kept + ",\"Title\":\"Changed\",\"LanguageId\":1}" };
                    Assert.IsType<HttpUnauthorizedResult>(Program.Controller<AdminPartnerController>(scope, form).SavePartner());
                    Assert.IsType<HttpUnauthorizedResult>(Program.Controller<AdminPartnerController>(scope).DeletePartner(new Albelio.Admin.Models.Partner.PartnerModel { Id = kept }));
                }
            }
            finally
            {
                // Puts the admin sign-in back even if an assertion above throws, since sign-in
                // state is shared by the tests.
                Program.SignIn(InstallationService.AdminEmail);
            }
            // The title is still "Kept", so the refused save changed nothing and the refused
            // delete removed nothing.
            using (var scope = Program.BeginRequest())
                Assert.Equal("Kept", scope.Resolve<Albelio.Services.Partner.IPartnerService>().GetPartnerById(kept).Title);
        }
    }
}
