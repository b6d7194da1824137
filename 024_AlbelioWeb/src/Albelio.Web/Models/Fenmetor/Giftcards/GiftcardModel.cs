/*
 * Form model for buying an e-gift card, checked by GiftcardValidator through the Validator
 * attribute. The constructor creates empty option lists for card types, currencies and payment
 * methods, which the controller fills for the view. The posted choices come back in
 * GiftCardTypeId, CurrencyID and paymentmethod.
 */
using FluentValidation.Attributes;
using Albelio.Core.Domain.Catalog;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Validators.Fenmetor;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;
using static Albelio.Web.Models.Fenmetor.Giftcards.GiftcardViewModel;

namespace Albelio.Web.Models.Fenmetor.Giftcards
{
    [Validator(typeof(GiftcardValidator))]
    public class GiftcardViewModel : BaseAlbelioModel
    {
        public GiftcardViewModel()
        {
            CustomTypes = new List<SelectListItem>();
            Currencies = new List<SelectListItem>();
            PaymentMethods = new List<PaymentMethodModel>();
        }

        /// <summary>
        /// AllowHtml exempts these free-text fields from ASP.NET request validation, so text
        /// containing markup reaches the model as typed.
        /// </summary>
        [AllowHtml]
        public string RecipientName { get; set; }

        [AllowHtml]
        public string RecipientEmail { get; set; }

        [AllowHtml]
        public string SenderName { get; set; }

        [AllowHtml]
        public string SenderEmail { get; set; }

        [AllowHtml]
        public string Message { get; set; }

        public GiftCardType GiftCardType { get; set; }
        public IList<SelectListItem> CustomTypes { get; set; }

        /// <summary>
        /// GiftcardValidator treats -1 here as "nothing selected." It requires GiftcardValue only
        /// when this id equals the numeric value of GiftCardType.ByValue.
        /// </summary>
        public int GiftCardTypeId { get; set; }

        public IList<SelectListItem> Currencies { get; set; }

        public int CurrencyID { get; set; }

        public string SelectedCurrency { get; set; }

        public int GiftcardValue { get; set; }
        public DateTime DeliveryTime { get; set; }
        public int Quantity { get; set; }

        public string paymentmethod { get; set; }
        public IList<PaymentMethodModel> PaymentMethods { get; set; }



        /// <summary>
        /// One selectable payment option. Fee is a display string, and Selected marks the option
        /// the form should preselect.
        /// </summary>
        public class PaymentMethodModel : BaseAlbelioModel
        {
            public string PaymentMethodSystemName { get; set; }
            public string Name { get; set; }
            public string Fee { get; set; }
            public bool Selected { get; set; }

            public string LogoUrl { get; set; }
        }
    }
}
