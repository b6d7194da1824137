namespace Albelio.Core
{
    /// <summary>
    /// Web helper
    /// </summary>
    public partial interface IWebHelper
    {
    }
}
