/*
 * Builds a fixed HTML wrapper for email bodies; content goes between BodyBefore and BodyAfter.
 */
using System.Text;

namespace Albelio.Services.Messages
{
    public static class EmailBodyExtension
    {

        /// <summary>
        /// Opens a full-size outer table whose centered cell holds a 600-wide inner table, leaving
        /// the inner cell open for content.
        /// </summary>
        public static string BodyBefore()
        {
            StringBuilder header = new StringBuilder();
            header.Append("<html><head>");
            header.Append("</head><body>");
            header.Append("<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" height=\"100%\" width=\"100%\" id=\"bodyTable\">");
            header.Append("<tr><td align=\"center\" valign=\"top\">");
            header.Append("<table border=\"0\" cellpadding=\"20\" cellspacing=\"0\" width=\"600\" id=\"emailContainer\">");
            header.Append("<tr><td align=\"left\" valign=\"top\">");

            return header.ToString();
        }

        /// <summary>
        /// Closes, in reverse order, the cells, tables, body and html that BodyBefore opened.
        /// </summary>
        public static string BodyAfter()
        {
            const string footer = "</td></tr></table></td></tr></table></body></html>";

            return footer;
        }
    }
}
