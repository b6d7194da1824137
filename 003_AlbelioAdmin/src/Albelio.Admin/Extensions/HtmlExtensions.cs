/*
 * Builds HTML table-row markup for labelled admin form fields.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Linq.Expressions;
using System.Text;
using Albelio.Web.Framework;
using System.Web.UI;

namespace Albelio.Admin.Extensions
{
    public static class HtmlExtensions
    {
        /// <summary>
        /// Renders one table row with two cells. The first has class adminTitle and holds the label
        /// plus a colon; the second has class adminData and holds the editor's markup and the
        /// field's validation message. The editor delegate receives the same expression, and
        /// because the method is private it can only be called from inside this class.
        /// </summary>
        private static MvcHtmlString AlbelioCommonField<TModel, TValue>(this HtmlHelper<TModel> helper, Expression<Func<TModel, TValue>> expression, Func<Expression<Func<TModel, TValue>>, MvcHtmlString> editor)
        {
            var sb = new StringBuilder();

            //label
            var rowSectionTitle = new TagBuilder("tr");
            sb.Append(rowSectionTitle.ToString(TagRenderMode.StartTag));

            var tdField = new TagBuilder("td");
            tdField.Attributes.Add("class", "adminTitle");
            sb.Append(tdField.ToString(TagRenderMode.StartTag));
            sb.Append(helper.AlbelioLabelFor(expression) + ":");
            sb.Append(tdField.ToString(TagRenderMode.EndTag));

            //editor
            tdField = new TagBuilder("td");
            tdField.Attributes.Add("class", "adminData");
            sb.Append(tdField.ToString(TagRenderMode.StartTag));
            sb.Append(editor(expression));
            sb.Append(helper.ValidationMessageFor(expression));
            sb.Append(tdField.ToString(TagRenderMode.EndTag));

            sb.Append(rowSectionTitle.ToString(TagRenderMode.EndTag));

            return MvcHtmlString.Create(sb.ToString());
        }
    }
}
