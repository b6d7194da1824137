/*
 * Carries the redirection tip, a user-choice flag, the selected method and a string-to-string
 * dictionary of available methods; the constructor starts that dictionary empty so it is not null
 * after construction.
 */
using System.Web.Mvc;
using System.Collections.Generic;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Plugin.Payments.OmniKassa.Models
{
    public class PaymentInfoModel : BaseAlbelioModel
    {
        public PaymentInfoModel()
        {
            AvailablePaymentsMethods = new Dictionary<string, string>();
        }

        [AllowHtml]
        public string RedirectionTip { get; set; }

        public bool IsPaymentMethodUserChoice { get; set; }

        public string SelectedPaymentMethod { get; set; }

        public Dictionary<string, string> AvailablePaymentsMethods { get; set; }
    }
}
