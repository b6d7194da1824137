using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;
using Albelio.Services.Localization;

namespace Albelio.Services.Helpers
{
    public static class EnumHelper
    {
        /// <summary>
        /// The description of an enum value (its [Description], else its name): the key of its locale resource
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).Cast<DescriptionAttribute>().FirstOrDefault();
            return attribute?.Description ?? value.ToString();
        }

        /// <summary>
        /// The values of an enum as select list items, their texts translated (ordered by text, or kept in their order)
        /// </summary>
        public static List<SelectListItem> ToSelectListWithTranslation<T>(ILocalizationService localizationService, bool orderByText = true)
            where T : struct
        {
            var items = Enum.GetValues(typeof(T)).Cast<Enum>().Select(v => new SelectListItem
            {
                Text = localizationService.GetResource(v.GetDescription()),
                Value = Convert.ToInt32(v).ToString()
            });
            return (orderByText ? items.OrderBy(i => i.Text) : items).ToList();
        }
    }
}
