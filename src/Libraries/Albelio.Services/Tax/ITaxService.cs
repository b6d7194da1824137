namespace Albelio.Services.Tax
{
    /// <summary>
    /// Tax service (the gift card pages are handed it; they call none of its members)
    /// </summary>
    public partial interface ITaxService
    {
    }
}
