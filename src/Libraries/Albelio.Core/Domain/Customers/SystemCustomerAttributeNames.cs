/*
 * Key strings for the customer's generic attributes. A GenericAttribute row stores one of these in
 * Key, with the customer's id in EntityId and the entity's type name in KeyGroup. The getters
 * return the same literal on every call, so one name always matches the key that was stored.
 */
namespace Albelio.Core.Domain.Customers
{
    /// <summary>
    /// Keys of the customer's generic attributes
    /// </summary>
    public static partial class SystemCustomerAttributeNames
    {
        public static string Gender => "Gender";

        public static string DateOfBirth => "DateOfBirth";

        public static string StreetAddress => "StreetAddress";

        public static string ZipPostalCode => "ZipPostalCode";

        public static string City => "City";

        public static string CountryId => "CountryId";

        public static string StateProvinceId => "StateProvinceId";

        public static string Phone => "Phone";

        public static string LanguageId => "LanguageId";

        public static string ImpersonatedCustomerId => "ImpersonatedCustomerId";

        public static string SessionGuid => "SessionGuid";

        public static string FirstName => "FirstName";

        public static string LastName => "LastName";

        public static string SelectedPaymentMethod => "SelectedPaymentMethod";
    }
}
