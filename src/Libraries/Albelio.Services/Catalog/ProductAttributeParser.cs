/*
 * Writes and reads gift card details as a GiftCardInfo element inside an Attributes XML string,
 * with one child element per field. AddGiftCardAttribute replaces any GiftCardInfo already present
 * and keeps the other elements. GetGiftCardAttribute reads the fields back, giving an empty string
 * for any missing field or element. Both methods parse the input with XElement.Parse, so malformed
 * XML throws.
 */
using System.Xml.Linq;

namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Product attribute parser: &lt;Attributes&gt;&lt;GiftCardInfo&gt;&lt;RecipientName&gt;...&lt;/GiftCardInfo&gt;&lt;/Attributes&gt;
    /// </summary>
    public partial class ProductAttributeParser : IProductAttributeParser
    {
        /// <summary>
        /// Element names listed in the same order as AddGiftCardAttribute's value parameters. The
        /// two lists are paired by index.
        /// </summary>
        private static readonly string[] GiftCardFields =
            { "RecipientName", "RecipientEmail", "SenderName", "SenderEmail", "Message", "Quantity", "DeliveryTime" };

        public virtual string AddGiftCardAttribute(string attributesXml, string recipientName, string recipientEmail, string senderName,
            string senderEmail, string giftCardMessage, string quantity, string deliveryTime)
        {
            var attributes = string.IsNullOrEmpty(attributesXml) ? new XElement("Attributes") : XElement.Parse(attributesXml);
            // Removing the existing element before adding a new one means repeated calls leave a
            // single GiftCardInfo.
            attributes.Element("GiftCardInfo")?.Remove();
            var values = new[] { recipientName, recipientEmail, senderName, senderEmail, giftCardMessage, quantity, deliveryTime };
            var giftCardInfo = new XElement("GiftCardInfo");
            // A null value is written as an empty element and is read back as an empty string.
            for (var i = 0; i < GiftCardFields.Length; i++)
                giftCardInfo.Add(new XElement(GiftCardFields[i], values[i] ?? ""));
            attributes.Add(giftCardInfo);
            // Written without indentation, so the result is a single line.
            return attributes.ToString(SaveOptions.DisableFormatting);
        }

        public virtual void GetGiftCardAttribute(string attributesXml, out string recipientName, out string recipientEmail, out string senderName,
            out string senderEmail, out string giftCardMessage, out string quantity, out string deliveryTime)
        {
            // Empty input, or XML without GiftCardInfo, leaves giftCardInfo null, and then every
            // field reads as empty.
            var giftCardInfo = string.IsNullOrEmpty(attributesXml) ? null : XElement.Parse(attributesXml).Element("GiftCardInfo");
            string Field(string name) => giftCardInfo?.Element(name)?.Value ?? "";
            recipientName = Field("RecipientName");
            recipientEmail = Field("RecipientEmail");
            senderName = Field("SenderName");
            senderEmail = Field("SenderEmail");
            giftCardMessage = Field("Message");
            quantity = Field("Quantity");
            deliveryTime = Field("DeliveryTime");
        }
    }
}
