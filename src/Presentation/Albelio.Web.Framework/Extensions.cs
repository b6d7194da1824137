using System;
using System.Linq;
using System.Web.Mvc;

namespace Albelio.Web.Framework
{
    public static class Extensions
    {
        /// <summary>
        /// The values of an enumeration as a select list, with the given value selected where asked (without its zero
        /// value, its "none" or "all", unless showAll)
        /// </summary>
        public static SelectList ToSelectList<TEnum>(this TEnum enumObj, bool markCurrentAsSelected = true, bool showAll = true) where TEnum : struct
        {
            if (!typeof(TEnum).IsEnum)
                throw new ArgumentException("An Enumeration type is required.", nameof(enumObj));

            var values = Enum.GetValues(typeof(TEnum)).Cast<TEnum>()
                .Where(value => showAll || Convert.ToInt32(value) != 0)
                .Select(value => new { ID = Convert.ToInt32(value), Name = value.ToString() });
            object selectedValue = markCurrentAsSelected ? Convert.ToInt32(enumObj) : (object)null;
            return new SelectList(values, "ID", "Name", selectedValue);
        }
    }
}
