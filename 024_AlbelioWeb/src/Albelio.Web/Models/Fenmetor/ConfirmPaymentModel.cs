/*
 * Form model for confirming a payment, checked by ConfirmPaymentValidator through the Validator
 * attribute. It holds the payer's account number and name, the amount, receiver bank and date, and
 * the pending orders shown alongside. The constructor creates the pending-order list empty, so
 * views can iterate it without a null check.
 */
using FluentValidation.Attributes;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Validators.Fenmetor;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using static Albelio.Web.Models.Fenmetor.ConfirmPaymentModel;

namespace Albelio.Web.Models.Fenmetor
{
	[Validator(typeof(ConfirmPaymentValidator))]
	public class ConfirmPaymentModel: BaseAlbelioModel
	{
		public ConfirmPaymentModel()
		{
			PendingOrder = new List<PendingOrderPaymentModel>();
		}

		public string Message { get; set; }
		public int Guest { get; set; }
		public int Id { get; set; }

		[Display(Name = "Bank account number")]
		public string BankAccountNumber { get; set; }

		[Display(Name = "Account holder name")]
		public string BankAccountName { get; set; }

		/// <summary>
		/// With this format, 12.3456 displays as "12.346" and 150000 as "150000". A zero amount
		/// displays as an empty string, because '#' prints no digit for zero.
		/// </summary>
		[Display(Name = "Total payment")]
		[DisplayFormat(DataFormatString = "{0:#.###}", ApplyFormatInEditMode = true)]
		public decimal Amount { get; set; }

		public string ReceiverBank { get; set; }

		/// <summary>
		/// Day comes first in this format, so the fifth of March of a given year shows as
		/// 05-03-yyyy, also inside the edit box.
		/// </summary>
		[Display(Name = "Payment date")]
		[DisplayFormat(DataFormatString = "{0:dd-MM-yyyy}", ApplyFormatInEditMode = true)]
		public DateTime ConfirmPaymentDate { get; set; }

		public IList<PendingOrderPaymentModel> PendingOrder { get; set; }
	
		/// <summary>
		/// One pending order offered for the payment. Its total is held as text, ready for display.
		/// </summary>
		public class PendingOrderPaymentModel : BaseAlbelioEntityModel
		{
			public int OrderId { get; set; }

			public string OrderTotal { get; set; }
			public string PaymentMethod { get; set; }
			public string DispayText { get; set; }
		}
	}
}
