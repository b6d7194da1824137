namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// The customers' admin pages: none of their actions is written yet (the specialists' controller takes it in)
    /// </summary>
    public partial class CustomerController : BaseAdminController
    {
    }
}
