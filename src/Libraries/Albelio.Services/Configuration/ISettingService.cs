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

        T GetSettingByKey<T>(string key, T defaultValue = default(T), int storeId = 0);

        void SetSetting<T>(string key, T value, int storeId = 0);
    }
}
