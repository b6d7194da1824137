/*
 * Pairs a picture id with its URL for a work's image list.
 */
namespace Albelio.Admin.Models.Works
{
    public partial class PictureModel
    {
        public int PictureId { get; set; }

        public string Url { get; set; }
    }
}
