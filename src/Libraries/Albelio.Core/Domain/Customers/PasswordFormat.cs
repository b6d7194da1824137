namespace Albelio.Core.Domain.Customers
{
    /// <summary>
    /// Represents the format a password is kept in
    /// </summary>
    public enum PasswordFormat
    {
        Clear = 0,
        Hashed = 1
    }
}
