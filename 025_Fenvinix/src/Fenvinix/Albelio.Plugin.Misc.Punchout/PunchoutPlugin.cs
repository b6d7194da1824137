/*
 * Manages the Punchout plugin's lifecycle in the host platform. Installing stores a
 * PunchoutSettings record whose ApiKey starts empty, so a key must be entered through
 * configuration afterwards, then adds or updates the plugin's user-facing text resources before
 * calling the base install. Uninstalling deletes the settings record and the checkout-flow text
 * resources, then calls the base uninstall. The admin configuration page is reached through a
 * fixed relative path.
 */
using System.Threading.Tasks;
using Albelio.Core.Domain.Customers;
using Albelio.Plugin.Misc.Punchout.Models;
using Albelio.Plugin.Misc.Punchout.Services;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Orders;
using Albelio.Services.Plugins;

namespace Albelio.Plugin.Misc.Punchout
{
    /// <summary>
    /// Main plugin class containing installation, uninstallation, and configuration logic.
    /// This is the entry point for Albelio.Plugin.Misc.Punchout.
    /// </summary>
    public class PunchoutPlugin : BasePlugin
    {
        /// <summary>
        /// Both services are supplied once through the constructor and used only during install and
        /// uninstall.
        /// </summary>
        private readonly ISettingService _settingService;
        private readonly ILocalizationService _localizationService;

        public PunchoutPlugin(
            ISettingService settingService,
            ILocalizationService localizationService)
        {
            _settingService = settingService;
            _localizationService = localizationService;
        }

        /// <summary>
        /// Installs the plugin (called once when plugin is installed).
        /// </summary>
        public override async Task InstallAsync()
        {
            // Set default settings
            await _settingService.SaveSettingAsync(new PunchoutSettings
            {
                ApiKey = string.Empty
            });

            // Add locale resources
            await _localizationService.AddOrUpdateLocaleResourceAsync(
                "Plugins.Misc.Punchout.CheckoutIntercepted",
                "Punchout checkout detected");

            // Each resource is added or updated by key, so running install again overwrites the
            // text rather than adding a duplicate entry.
            await _localizationService.AddOrUpdateLocaleResourceAsync(
                "Plugins.Misc.Punchout.ProcessingCheckout",
                "Processing punchout checkout...");

            await _localizationService.AddOrUpdateLocaleResourceAsync(
                "Plugins.Misc.Punchout.RedirectingToErp",
                "Redirecting to your ERP system...");

            await _localizationService.AddOrUpdateLocaleResourceAsync(
                "Plugins.Misc.Punchout.FormSubmitting",
                "Submitting cart data to ERP...");

            // These two keys label the admin configuration page and its API key field.
            await _localizationService.AddOrUpdateLocaleResourceAsync(
                "Plugins.Misc.Punchout.Configuration",
                "Punchout Configuration");

            await _localizationService.AddOrUpdateLocaleResourceAsync(
                "Plugins.Misc.Punchout.Fields.Apikey",
                "API Key");

            // Base installation runs only after the settings and resources above have been
            // written.
            await base.InstallAsync();

            await base.InstallAsync();
        }

        /// <summary>
        /// Uninstalls the plugin (called when plugin is removed).
        /// </summary>
        public override async Task UninstallAsync()
        {
            // Remove settings
            await _settingService.DeleteSettingAsync<PunchoutSettings>();

            // Remove locale resources
            await _localizationService.DeleteLocaleResourceAsync("Plugins.Misc.Punchout.CheckoutIntercepted");
            // Resources are removed by the same keys under which install added them.
            await _localizationService.DeleteLocaleResourceAsync("Plugins.Misc.Punchout.ProcessingCheckout");
            await _localizationService.DeleteLocaleResourceAsync("Plugins.Misc.Punchout.RedirectingToErp");
            await _localizationService.DeleteLocaleResourceAsync("Plugins.Misc.Punchout.FormSubmitting");

            // Base uninstallation runs last, after the plugin's own settings and resources have
            // been removed.
            await base.UninstallAsync();
        }

        /// <summary>
        /// Gets the configuration page URL.
        /// </summary>
        public override string GetConfigurationPageUrl()
        {
            // The path is a constant, so it is the same for every store and host.
            return "/Admin/Punchout/Configure";
        }
    }
}
