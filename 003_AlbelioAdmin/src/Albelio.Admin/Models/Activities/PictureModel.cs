/*
 * Pairs a picture id with its URL for an activity's image list.
 */
namespace Albelio.Admin.Models.Activities
{
    public partial class PictureModel
    {
        public int PictureId { get; set; }

        public string Url { get; set; }
    }
}
