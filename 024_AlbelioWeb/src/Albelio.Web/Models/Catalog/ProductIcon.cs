/*
 * Carries an icon's id, category, label, link, image URL and system name for catalog views.
 */
namespace Albelio.Web.Models.Catalog
{
    public class ProductIcon
    {
        public int ID { get; set; }

        public int CategoryId { get; set; }

        public string Text { get; set; }

        public string Url { get; set; }

        public string IconUrl { get; set; }

        public string SystemName { get; set; }
    }
}
