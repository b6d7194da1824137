/*
 * Helpers for order and catalog views: they map payment method system names to display labels,
 * read the first attribute value from product attribute XML, clean size text, map a courier name
 * to a tracking site, pick an order status label and classify an image's orientation. The helpers
 * are static and independent, sharing no state. FenmetorOrderDataContext is a LINQ to SQL context
 * that exposes the Order table through attribute mapping.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Shipping;

namespace Albelio.Web.Fenmetor
{
    public class FenmetorHelper
    {
        public static string FormatPaymentMethod(string paymentMethod)
        {

            // A match counts only past index 0, so "Payments.CreditCard" (found at 9) gives
            // "Credit Card", while a name starting with "paypal" falls through. A null name
            // throws.
            if (paymentMethod.ToLower().IndexOf("creditcard") > 0) return "Credit Card";
            else if (paymentMethod.ToLower().IndexOf("banktransfer") > 0) return "Bank Transfer";
            else if (paymentMethod.ToLower().IndexOf("paypal") > 0) return "PayPal";
            else if (paymentMethod.ToLower().IndexOf("klikpay") > 0) return "BCA KlikPay";
            else if (paymentMethod.ToLower().IndexOf("veritrans") > 0) return "Credit Card";
            else if (paymentMethod.ToLower().IndexOf("doku") > 0) return "Credit Card";

            // Returns the text after the first '.', so "Payments.Manual" gives "Manual"; with no
            // '.', IndexOf is -1 and the whole string comes back.
            return paymentMethod.Substring(paymentMethod.IndexOf('.') + 1, paymentMethod.Length - (paymentMethod.IndexOf('.') + 1));
        }

        /// <summary>
        /// Returns the first Value of the last ProductAttribute node whose ID parses, and sets the
        /// out parameter to that node's ID. For ID="5" holding Value 12, it returns 12 with id 5.
        /// </summary>
        public static int GetProductAttributeCombinationValue(string attributesXml, out int productAttributeMappingId)
        {
            productAttributeMappingId = 0;
            var attributeValueId = 0;
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(attributesXml);
                var nodeList1 = xmlDoc.SelectNodes(@"//Attributes/ProductAttribute");
                foreach (XmlNode node1 in nodeList1)
                {
                    if (node1.Attributes != null && node1.Attributes["ID"] != null)
                    {
                        var attributeString = node1.Attributes["ID"].InnerText.Trim();
                        // A failed TryParse sets the id to 0 but keeps any value already found
                        // from an earlier node.
                        if (int.TryParse(attributeString, out productAttributeMappingId))
                        {
                            var nodeList2 = node1.SelectNodes("ProductAttributeValue/Value");
                            foreach (XmlNode node2 in nodeList2)
                            {
                                // A non-numeric Value throws here and lands in the empty catch, so
                                // the result is whatever was set before the error.
                                attributeValueId = Convert.ToInt32(node2.InnerText.Trim());
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return attributeValueId;
        }

        public static string FormatSizeAttributeString(string phrase)
        {
            if (!string.IsNullOrWhiteSpace(phrase))
            {
                // The whole phrase is lowercased before "size:" is removed, so "Size: XL" gives
                // "xl".
                return phrase.ToLower().Replace("size:", "").Trim();
            }

            return "";
        }

        public static string GetShipmentTrackingUrl(string courier)
        {
            // Contains is case-sensitive, so "jne" does not match. The URLs carry no scheme, and a
            // null courier throws.
            if (courier.Contains("JNE"))
            {
                return "www.jne.co.id";
            }
            else if (courier.Contains("TIM Express"))
            {
                return "www.citylinkexpress.com";
            }

            return "";
        }
        public static string FormatStatus(
            OrderStatus? os,
            PaymentStatus? ps,
            string paymentMethodSystemName,
            DateTime? shipmentDate,
            int confirmedpayment = 0
            )
        {

            // A shipment within the last 14 days shows "Shipped"; an older one falls back to the
            // order status name.
            if (shipmentDate.HasValue)
            {
                if (shipmentDate.Value.AddDays(14) >= DateTime.UtcNow)
                    return ShippingStatus.Shipped.ToString();
                else
                    return os.Value.ToString();
            }
            else
            {
                if (ps.HasValue)
                {
                    if (ps.Value != PaymentStatus.Paid)
                    {
                        // Only unpaid bank transfers get special labels. Confirmed ones show
                        // "Checking payment" while Pending and "Payment not found" once Voided;
                        // unconfirmed Pending shows "Pending".
                        if (paymentMethodSystemName == "Payments.BankTransfer")
                        {
                            if (confirmedpayment == 1)
                            {
                                if (ps.Value == PaymentStatus.Pending)
                                    return "Checking payment";
                                else if (ps.Value == PaymentStatus.Voided)
                                    return "Payment not found";
                            }
                            else
                            {
                                if (ps.Value == PaymentStatus.Pending)
                                    return ps.Value.ToString();
                            }
                        }
                    }
                }
            }


            // Every other case, including a null payment status, shows the order status; a null os
            // throws on Value.
            return os.Value.ToString();
        }
        public static string GetImageOrientation(string imgUrl)
        {
            if (!string.IsNullOrWhiteSpace(imgUrl))
            {
                using (System.Net.WebClient wc = new System.Net.WebClient())
                {
                    // Downloads the whole image synchronously and decodes it only to compare width
                    // with height; network or decode errors propagate.
                    byte[] imgBytes = wc.DownloadData(imgUrl);

                    using (Stream stream = new MemoryStream(imgBytes))
                    {
                        System.Drawing.Image img = System.Drawing.Image.FromStream(stream);
                        if (img.Width == img.Height)
                            return "square";
                        else if (img.Width > img.Height)
                            return "landscape";
                        else
                            return "portrait";
                    }
                }
            }

            return "";
        }
    }

    [Database(Name = "STOREFRONTDB")]
    public class FenmetorOrderDataContext : DataContext
    {
        /// <summary>
        /// Shared by the constructors that take no mapping source, so Order's attribute mapping is
        /// built once per process.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        public FenmetorOrderDataContext(string connection) :
            base(connection, mappingSource)
        {
        }

        public FenmetorOrderDataContext(IDbConnection connection) :
            base(connection, mappingSource)
        {
        }

        public FenmetorOrderDataContext(string connection, MappingSource mappingSource) :
            base(connection, mappingSource)
        {
        }

        public FenmetorOrderDataContext(IDbConnection connection, MappingSource mappingSource) :
            base(connection, mappingSource)
        {
        }

        /// <summary>
        /// Each access calls GetTable, which returns the context's own Order table for queries and
        /// changes.
        /// </summary>
        public Table<Order> Orders
        {
            get
            {
                return this.GetTable<Order>();
            }
        }
    }

}
