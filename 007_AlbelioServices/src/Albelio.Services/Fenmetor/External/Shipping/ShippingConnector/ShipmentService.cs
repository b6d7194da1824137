/*
 * Delegates destination lookups to a shipping plugin. GetExtensionPlugins scans for classes
 * implementing IShippingExtraService and builds an instance of each through the container, and
 * GetPlugin picks the one whose Identifier() is "ShippingConnector". GetCitites and GetCityByCode
 * forward to that plugin and return null when none is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Caching;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Core.Caching;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;
using Albelio.Services.Logging;
using Albelio.Services.Shipping;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Autofac;

namespace Albelio.Services.Fenmetor.External.Shipping.ShippingConnector
{
    public class Setting
    {
        public bool useSandbox { get; set; }
        public bool isActive { get; set; }
    }


    public class ShipmentService : IShipmentService
    {
        private Setting _setting;
        private readonly IShippingService _shippingService;
        private readonly ISettingService _settingService;
        private readonly ILogger _logger;
        private readonly ICacheManager _cacheManager;
        private readonly ITypeFinder _typeFinder;
        private bool _isActive;

        #region Ctor
        public ShipmentService(ITypeFinder typeFinder,
            IShippingService shippingService,
            ISettingService settingService,
            ILogger logger,
            ICacheManager cacheManager
            )
        {
            this._shippingService = shippingService;
            this._settingService = settingService;
            this._logger = logger;
            this._cacheManager = cacheManager;
            this._typeFinder = typeFinder;
            // Reads connectorsettings.active once at construction; isActive stays false unless
            // that setting is true.
            GetSettings();
        }



        #endregion

        #region properties
        public bool isActive
        {
            get { return _isActive; }
        }

        #endregion

        #region Utilites
  
        private void GetSettings()
        {
            _isActive = _settingService.GetSettingByKey("connectorsettings.active", false, 0, false);
        }
        /// <summary>
        /// Types are rescanned and instances resolved on every call. The cast uses as, so a
        /// resolved object that is not an IShippingExtraService becomes a null entry, and the
        /// filter drops this class's own type from the list.
        /// </summary>
        protected virtual IList<IShippingExtraService> GetExtensionPlugins()
        {
            return _typeFinder.FindClassesOfType<IShippingExtraService>() //FindClassesOfType returns the type instead of instance
                .Where(x => x != typeof(ShipmentService))
                .Select(x => EngineContext.Current.ContainerManager.ResolveUnregistered(x) as IShippingExtraService) //resolve to instance
                .ToList();
        }
        /// <summary>
        /// Matching on the identifier is exact and case-sensitive; with several matches the first
        /// in scan order wins.
        /// </summary>
        protected virtual IShippingExtraService GetPlugin()
        {
            return GetExtensionPlugins().FirstOrDefault(c => c.Identifier().Equals("ShippingConnector"));
        }

        #endregion
        /// <summary>
        /// Download Destinations; not supported by the connector
        /// </summary>
        /// <returns>0=fail,1=success</returns>
        public int DownloadDestinations()
        {
            // Always returns 0, the failure code, and downloads nothing.
            return 0;
        }

        /// <summary>
        /// The province string is passed to the plugin unchanged; a null result means no plugin was
        /// found.
        /// </summary>
        public List<Albelio.Services.Shipping.Destination> GetCitites(string province)
        {
            var connector = GetPlugin();
            if (connector != null)
                return connector.GetDestinations(province);
            return null;
        }

        public Albelio.Services.Shipping.Destination GetCityByCode(string code)
        {
            var connector = GetPlugin();
            if (connector != null) { 
                return connector.GetDestinationByDistrictId(code);
            }
            return null;
        }
    }
}
