using System;
using System.Linq;
using System.Web.Mvc;

namespace Albelio.Web.Framework
{
    public static class Extensions
    {
        /// <summary>
        /// The values of an enumeration as a select list, with the given value selected where asked
        /// </summary>
        public static SelectList ToSelectList<TEnum>(this TEnum enumObj, bool markCurrentAsSelected = true) where TEnum : struct
        {
            if (!typeof(TEnum).IsEnum)
                throw new ArgumentException("An Enumeration type is required.", nameof(enumObj));

            var values = Enum.GetValues(typeof(TEnum)).Cast<TEnum>()
                .Select(value => new { ID = Convert.ToInt32(value), Name = value.ToString() });
            object selectedValue = markCurrentAsSelected ? Convert.ToInt32(enumObj) : (object)null;
            return new SelectList(values, "ID", "Name", selectedValue);
        }
    }
}
