/*
 * Holds the OmniKassa payment plugin's stored configuration as a plain property bag implementing
 * ISettings, with no logic of its own; merchant credentials, URLs, fee values and per-brand
 * strings are all read and written through public properties.
 */
using Albelio.Core.Configuration;

namespace Albelio.Plugin.Payments.OmniKassa
{
	public class OmniKassaPaymentSettings : ISettings
	{  
		public string MerchantId {get;set;}
		public string NormalReturnUrl {get;set;}
		public string AutomaticResponseUrl {get;set;}
		public string OmniKassaUrl {get;set;}
		public string TestOmniKassaUrl {get;set;}
		public string PaymentMeanBrandList {get;set;}
		public decimal AdditionalFee {get;set;}
		public bool AdditionalFeePercentage {get;set;}
		public decimal MinimumAmount {get;set;}
		public string SecretKey {get;set;}
		public string SecretKeyVersion {get;set;}
		/// <summary>
		/// Stored as a plain flag; this class applies no rule linking it to OmniKassaUrl or
		/// TestOmniKassaUrl.
		/// </summary>
		public bool TestMode {get;set;}
		public string RedirectionTip {get;set;}
		public string InterfaceVersion {get;set;}
		public bool IsPaymentMethodUserChoice {get;set;}
		public string Ideal {get;set;}
		public string Visa {get;set;}
		public string MasterCard {get;set;}
		public string Maestro {get;set;}
		public string MiniTix {get;set;}
		public string Incasso {get;set;}
		public string Rembours {get;set;}
		public string Acceptgiro {get;set;}
	}
}
