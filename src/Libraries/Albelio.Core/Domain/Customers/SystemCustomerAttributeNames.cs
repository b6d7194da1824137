namespace Albelio.Core.Domain.Customers
{
    /// <summary>
    /// The keys of the generic attributes kept for a customer
    /// </summary>
    public static partial class SystemCustomerAttributeNames
    {
        public static string FirstName => "FirstName";

        public static string LastName => "LastName";

        public static string SelectedPaymentMethod => "SelectedPaymentMethod";
    }
}
