/*
 * Reads localized values of entity properties and plug-in friendly names, and writes or deletes a
 * plug-in's locale resources in every language. Each method resolves its services from
 * EngineContext.Current on every call. A property's translation is looked up by the entity's Id,
 * the type name of T and the property name, the same keys LocalizedEntityService saves with, and
 * the entity's own property value is the fallback.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Albelio.Core;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Infrastructure;
using Albelio.Core.Plugins;

namespace Albelio.Services.Localization
{
    public static class LocalizationExtensions
    {
        /// <summary>
        /// The value of an entity's property in the working language
        /// </summary>
        public static string GetLocalized<T>(this T entity, Expression<Func<T, string>> keySelector)
            where T : BaseEntity, ILocalizedEntity
        {
            // Without a working language the id is 0, which skips the lookup below and yields the
            // entity's own value.
            var workContext = EngineContext.Current.Resolve<IWorkContext>();
            return GetLocalized(entity, keySelector, workContext.WorkingLanguage?.Id ?? 0);
        }

        /// <summary>
        /// The value of an entity's property in a language; its own value where it has none in that language
        /// (returnDefaultValue), or where fewer than two languages are published (ensureTwoPublishedLanguages)
        /// </summary>
        public static string GetLocalized<T>(this T entity, Expression<Func<T, string>> keySelector, int languageId,
            bool returnDefaultValue = true, bool ensureTwoPublishedLanguages = true)
            where T : BaseEntity, ILocalizedEntity
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            // The selector must be a plain property access such as e => e.Name; any other body
            // makes these casts throw InvalidCastException.
            var propInfo = (PropertyInfo)((MemberExpression)keySelector.Body).Member;
            var result = "";
            if (languageId > 0)
            {
                // With ensureTwoPublishedLanguages and only one published language there is
                // nothing to translate, so no lookup is made; this check loads the list of
                // published languages on every call.
                var loadLocalizedValue = !ensureTwoPublishedLanguages
                    || EngineContext.Current.Resolve<ILanguageService>().GetAllLanguages().Count >= 2;
                if (loadLocalizedValue)
                    result = EngineContext.Current.Resolve<ILocalizedEntityService>()
                        .GetLocalizedValue(languageId, entity.Id, typeof(T).Name, propInfo.Name);
            }
            // An empty translation falls back to the entity's own value, read by compiling the
            // selector on each call; with returnDefaultValue false the looked-up result is
            // returned unchanged.
            if (string.IsNullOrEmpty(result) && returnDefaultValue)
                result = keySelector.Compile()(entity);
            return result;
        }

        /// <summary>
        /// Gets a plug-in's friendly name in a language (its resource "Plugins.FriendlyName.{SystemName}"), or the one
        /// its description gives
        /// </summary>
        public static string GetLocalizedFriendlyName<T>(this T plugin, ILocalizationService localizationService, int languageId,
            bool returnDefaultValue = true) where T : IPlugin
        {
            if (plugin == null)
                throw new ArgumentNullException(nameof(plugin));
            if (plugin.PluginDescriptor == null)
                throw new ArgumentException("Plugin descriptor cannot be loaded");

            // For system name X the key is "Plugins.FriendlyName.X", matched in the given language
            // only.
            var resource = localizationService.GetLocaleStringResourceByName("Plugins.FriendlyName." + plugin.PluginDescriptor.SystemName, languageId);
            // A resource with an empty value counts as missing.
            if (resource != null && !string.IsNullOrEmpty(resource.ResourceValue))
                return resource.ResourceValue;
            // Without returnDefaultValue a missing name gives null, not an empty string.
            return returnDefaultValue ? plugin.PluginDescriptor.FriendlyName : null;
        }

        /// <summary>
        /// Adds or updates a plug-in's locale resource in every language
        /// </summary>
        public static void AddOrUpdatePluginLocaleResource(this BasePlugin plugin, string resourceName, string resourceValue)
        {
            var localizationService = EngineContext.Current.Resolve<ILocalizationService>();
            // GetAllLanguages(true) includes unpublished languages, so hidden languages get the
            // resource too.
            foreach (var language in EngineContext.Current.Resolve<ILanguageService>().GetAllLanguages(true))
            {
                var lsr = localizationService.GetLocaleStringResourceByName(resourceName, language.Id);
                // Each language is handled on its own: one without the resource gets a new row,
                // one with it has its value overwritten.
                if (lsr == null)
                {
                    localizationService.InsertLocaleStringResource(new LocaleStringResource
                    {
                        LanguageId = language.Id, ResourceName = resourceName, ResourceValue = resourceValue
                    });
                }
                else
                {
                    lsr.ResourceValue = resourceValue;
                    localizationService.UpdateLocaleStringResource(lsr);
                }
            }
        }

        /// <summary>
        /// Deletes a plug-in's locale resource in every language
        /// </summary>
        public static void DeletePluginLocaleResource(this BasePlugin plugin, string resourceName)
        {
            var localizationService = EngineContext.Current.Resolve<ILocalizationService>();
            foreach (var language in EngineContext.Current.Resolve<ILanguageService>().GetAllLanguages(true))
            {
                var lsr = localizationService.GetLocaleStringResourceByName(resourceName, language.Id);
                // Languages without the resource are skipped, so deleting a name that is stored
                // nowhere does nothing.
                if (lsr != null)
                    localizationService.DeleteLocaleStringResource(lsr);
            }
        }
    }
}
