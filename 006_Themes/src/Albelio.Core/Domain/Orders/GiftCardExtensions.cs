namespace Albelio.Core.Domain.Orders
{
    /// <summary>
    /// Represents gift card extensions
    /// </summary>
    public static partial class GiftCardExtensions
    {
        /// <summary>
        /// Gets remaining amount
        /// </summary>
        /// <param name="giftCard">Gift card</param>
        /// <returns>Remaining amount</returns>
        public static decimal GetGiftCardRemainingAmount(this GiftCard giftCard)
        {
            var result = giftCard.Amount;
            foreach (var gcuh in giftCard.GiftCardUsageHistory)
                result -= gcuh.UsedValue;
            if (result < decimal.Zero)
                result = decimal.Zero;
            return result;
        }

        /// <summary>
        /// Determines whether a gift card is valid
        /// </summary>
        /// <param name="giftCard">Gift card</param>
        /// <returns>Result</returns>
        public static bool IsGiftCardValid(this GiftCard giftCard)
        {
            //Check activation of gift card
            if (!giftCard.IsGiftCardActivated)
                return false;

            var remainingAmount = GetGiftCardRemainingAmount(giftCard);
            if (remainingAmount > decimal.Zero)
                return true;

            return false;
        }
    }
}
