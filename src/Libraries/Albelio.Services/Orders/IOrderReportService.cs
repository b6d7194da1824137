namespace Albelio.Services.Orders
{
    /// <summary>
    /// Order report service (the sales report pages take it in and call none of its members)
    /// </summary>
    public partial interface IOrderReportService
    {
    }
}
