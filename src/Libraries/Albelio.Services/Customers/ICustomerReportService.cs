namespace Albelio.Services.Customers
{
    /// <summary>
    /// Customer report service (taken in by the customer role task, which reads none of it)
    /// </summary>
    public partial interface ICustomerReportService
    {
    }
}
