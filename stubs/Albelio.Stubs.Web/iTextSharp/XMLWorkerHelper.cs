// Replacement for itextsharp.xmlworker (iTextSharp 5's XML worker, not served): parses an HTML fragment into PDF
// elements, handing on to the HTML parser of iTextSharp.LGPLv2.Core.
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;

namespace iTextSharp.tool.xml
{
    public static class XMLWorkerHelper
    {
        /// <summary>
        /// The elements of the HTML; the CSS (given as text) is not read: the parser takes the elements' inline styles
        /// </summary>
        public static IList<IElement> ParseToElementList(string html, string css)
        {
            return HtmlWorker.ParseToList(new StringReader(html ?? ""), new StyleSheet());
        }
    }
}
