/*
 * Activates gift cards whose delivery date has arrived, comparing UTC dates only, and skips
 * virtual cards and cards whose recipient is already marked notified. Intangible-gift cards are
 * emailed and activated here through activateGiftcard. Other cards are activated through order
 * processing for their purchasing order, and only when that order is Paid. A card keeps matching
 * the filter on later runs until its recipient is marked notified.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Services.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Services.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Albelio.Services.Fenmetor.ScheduledTask
{
    public class SendGiftCard : ITask
    {
        private readonly IOrderService _orderService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IOrderProcessingService _orderProcessingService;
        private readonly IGiftCardService _giftCardService;
        private readonly ILanguageService _languageService;

        public SendGiftCard(IOrderService orderService,
            IWorkflowMessageService workflowMessageService, IOrderProcessingService orderProcessingService,
            IGiftCardService giftcardService, ILanguageService languageService)
        {
            this._orderService = orderService;
            this._workflowMessageService = workflowMessageService;
            this._orderProcessingService = orderProcessingService;
            this._giftCardService = giftcardService;
            this._languageService = languageService;
        }

        /// <summary>
        /// Executes a task
        /// </summary>
        public void Execute()
        {
            // Only the date part counts: a card due at 23:00 UTC on 10 May is picked up by any run
            // from 00:00 UTC on 10 May.
            DateTime today = DateTime.UtcNow.Date;

            //send gift card to recipient
            IEnumerable<GiftCard> giftcards = _giftCardService.GetAllGiftCards().Where(x => today.CompareTo(x.DeliveryTime.Date) >= 0 && x.GiftCardType != GiftCardType.Virtual && !x.IsRecipientNotified);

            if(giftcards != null)
            {
                // The filter is deferred, so it runs over the service's full gift card list only
                // as this loop enumerates it.
                foreach (var gc in giftcards)
                {
                    if(gc.GiftCardType == GiftCardType.IntangibleGift)
                    {
                        activateGiftcard(gc);
                    }
                    else
                    {
                        // For unpaid orders nothing is changed here, so the card matches the
                        // filter again on the next run.
                        var order = gc.PurchasedWithOrderItem.Order;
                        if (order.PaymentStatus == PaymentStatus.Paid)
                        {
                            _orderProcessingService.SetActivatedValueForPurchasedGiftCards(order, true);
                        }
                    }                   
                }
            }
        }

        /// <summary>
        /// Activates one card and sets its notified flag only when a notification email was
        /// actually queued; otherwise the flag keeps its earlier value.
        /// </summary>
        private void activateGiftcard(GiftCard gc)
        {
            bool notify = gc.IsRecipientNotified;
            DateTime today = DateTime.UtcNow.Date;
            DateTime deliverytime = gc.DeliveryTime.Date;

            //send email notification
            if (!String.IsNullOrEmpty(gc.RecipientEmail) && !String.IsNullOrEmpty(gc.SenderEmail))
            {
                // The language with id 1 is tried first, then the first language available; if
                // none loads, the exception stops the whole run, including the cards not yet
                // processed.
                var language = _languageService.GetLanguageById(1);
                if (language == null)
                    language = _languageService.GetAllLanguages().FirstOrDefault();
                if (language == null)
                    throw new Exception("No languages could be loaded");
                // A positive queued email id marks the recipient notified; zero or less leaves the
                // card matching the filter, so the email is tried again next run.
                int queuedEmailId = _workflowMessageService.SendGiftCardNotification(gc, language.Id);
                if (queuedEmailId > 0)
                    notify = true;
            }

            //set activasted & isRecipientNotify to true
            gc.IsGiftCardActivated = true;
            gc.IsRecipientNotified = notify;
            // Saves the activated flag and the notified flag together.
            _giftCardService.UpdateGiftCard(gc);
        }

    }
}
