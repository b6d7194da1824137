namespace Albelio.Web.Infrastructure.Installation
{
    /// <summary>
    /// Installs what a fresh installation holds
    /// </summary>
    public partial interface IInstallationService
    {
        void InstallData();

        void InstallPlugins();

        void InstallScheduleTasks();
    }
}
