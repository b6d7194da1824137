using System.Web.Mvc;

namespace Albelio.Web.Infrastructure
{
    /// <summary>
    /// The specialists' own area (Medical: their dashboard, where an impersonation leads). Its pages are not among
    /// the parts: its route is here so that the addresses of its pages can be made; they answer 404.
    /// </summary>
    public class MedicalAreaRegistration : AreaRegistration
    {
        public override string AreaName => "Medical";

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute("Medical_default", "Medical/{controller}/{action}/{id}", new { action = "Index", id = UrlParameter.Optional });
        }
    }
}
