// Replacement for what iTextSharp 5 held (not served) and iTextSharp.LGPLv2.Core (the served port of iTextSharp 4.1.6)
// names otherwise: the HTML parser under its iTextSharp 5 name and SetStyleSheet, handing on to its HtmlWorker.
namespace iTextSharp.text.html.simpleparser
{
    public class HTMLWorker : HtmlWorker
    {
        public HTMLWorker(IDocListener document) : base(document)
        {
        }

        public void SetStyleSheet(StyleSheet style)
        {
            Style = style;
        }
    }
}
