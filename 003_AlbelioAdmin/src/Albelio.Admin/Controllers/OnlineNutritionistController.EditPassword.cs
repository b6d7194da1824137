/*
 * Serves two admin actions for online nutritionists. One is a page that loads a nutritionist into
 * an editable details model with per-language fields. The other is a POST that sets a new password
 * on the customer account behind a nutritionist. Both check the ManageSpecialists permission
 * first. The password action answers only with JSON carrying Result plus either Message or
 * Redirect, so the calling script must read those fields instead of a rendered view.
 */
using System;
using System.Web.Mvc;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Security;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Controllers
{
    public partial class OnlineNutritionistController : BaseAdminController
    {
        public ActionResult EditOnlineNutritionist(int id)
        {
            // Without ManageSpecialists the access-denied view is returned before any lookup.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var nutritionist = _onlineNutritionistService.GetOnlineNutritionistById(id);
            // An unknown id sends the user back to the List action instead of showing an error.
            if (nutritionist == null)
                return RedirectToAction("List");

            var model = new OnlineNutritionistDetailsModel();
            PrepareOnlineNutritionistModel(model,nutritionist, false);
            // The new treatment course form gets one locale entry per language, with no values
            // filled in.
            AddLocales(_languageService, model.NewTreatmentCourseModel.Locales);
            AddLocales(_languageService, model.Locales, (locale, languageId) =>
            {
                // Each language's locale is filled from the nutritionist's stored localized About
                // and SmallDescription for that language id.
                locale.About = nutritionist.GetLocalized(x => x.About, languageId, false, false);
                locale.SmallDescription = nutritionist.GetLocalized(x => x.SmallDescription, languageId, false, false);
            });

            return View(model);
        }


        [HttpPost]
        public ActionResult ChangePassword(int customerId, string newPassword)
        {
            // Denied permission returns Result false with a Redirect URL to the access-denied
            // page, passing the current raw URL as pageUrl so the client can navigate there
            // itself.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return Json(new
                {
                    Result = false,
                    Redirect = Url.Action("AccessDenied", "Security", new { pageUrl = Request.RawUrl })
                });

            //try to get a customer with the specified id
            var customer = _customerService.GetCustomerById(customerId);
            if (customer == null)
                return Json(new
                {
                    Result = false,
                    Message = _localizationService.GetResource("Admin.ChangePassword.Common.Error")
                });

            var specialist = _onlineNutritionistService.GetOnlineNutritionistByCustomerId(customerId);
            // The customer must also be linked to an online nutritionist, so an ordinary customer
            // id is rejected with the same generic error as a missing one.
            if (specialist == null)
                return Json(new
                {
                    Result = false,
                    Message = _localizationService.GetResource("Admin.ChangePassword.Common.Error")
                });

            //ensure that the current customer is admin
            bool isAdmin = _workContext.CurrentCustomer.IsAdmin();
            // Beyond ManageSpecialists, the signed-in customer must also be an admin to change
            // this password.
            if (!isAdmin)
            {
                return Json(new
                {
                    Result = false,
                    Message = _localizationService.GetResource("Admin.Customers.Customers.OnlyAdminCanChangePassword")
                });
            }

            if (ModelState.IsValid)
            {
                // The request is keyed by the customer's email and uses the default password
                // format from customer settings.
                var changePassRequest = new ChangePasswordRequest(customer.Email, false,
                    _customerSettings.DefaultPasswordFormat, newPassword);
                var changePassResult = _customerRegistrationService.ChangePassword(changePassRequest);
                if (changePassResult.Success)
                {
                    return Json(new
                    {
                        Result = true,
                        Message = _localizationService.GetResource("Admin.Customers.Customers.PasswordChanged")
                    });
                }
                
                var message = "";
                // Every error is appended with a trailing CRLF, so errors "A" and "B" give
                // "A\r\nB\r\n".
                foreach (string error in changePassResult.Errors)
                {
                    message += error + "\r\n";
                }

                return Json(new
                {
                    Result = false,
                    Message = message
                });
            }

            // Invalid model state falls through to the generic error message.
            return Json(new
            {
                Result = false,
                Message = _localizationService.GetResource("Admin.ChangePassword.Common.Error")
            });
        }
    }
}
