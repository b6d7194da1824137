namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Product attribute parser: the attributes of a cart item kept as XML
    /// </summary>
    public partial interface IProductAttributeParser
    {
        /// <summary>
        /// Adds the gift card attributes (recipient, sender, message, quantity and delivery time)
        /// </summary>
        string AddGiftCardAttribute(string attributesXml, string recipientName, string recipientEmail, string senderName,
            string senderEmail, string giftCardMessage, string quantity, string deliveryTime);

        /// <summary>
        /// Gets the gift card attributes
        /// </summary>
        void GetGiftCardAttribute(string attributesXml, out string recipientName, out string recipientEmail, out string senderName,
            out string senderEmail, out string giftCardMessage, out string quantity, out string deliveryTime);
    }
}
