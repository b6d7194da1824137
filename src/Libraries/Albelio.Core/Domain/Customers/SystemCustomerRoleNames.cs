/*
 * System role names, compared case-sensitively against CustomerRole.SystemName.
 */
namespace Albelio.Core.Domain.Customers
{
    public static partial class SystemCustomerRoleNames
    {
        public static string Administrators => "Administrators";

        public static string Registered => "Registered";

        public static string Guests => "Guests";
    }
}
