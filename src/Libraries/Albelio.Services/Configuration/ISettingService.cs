using System;
using Albelio.Core.Configuration;

namespace Albelio.Services.Configuration
{
    /// <summary>
    /// Setting service
    /// </summary>
    public partial interface ISettingService
    {
        T LoadSetting<T>(int storeId = 0) where T : ISettings, new();

        ISettings LoadSetting(Type type, int storeId = 0);
    }
}
