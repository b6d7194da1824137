using Albelio.Core.Configuration;

namespace Albelio.Web.Framework.Security.Captcha
{
    /// <summary>
    /// Captcha settings
    /// </summary>
    public class CaptchaSettings : ISettings
    {
    }
}
