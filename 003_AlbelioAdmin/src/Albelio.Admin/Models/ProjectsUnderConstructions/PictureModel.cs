namespace Albelio.Admin.Models.ProjectsUnderConstructions
{
    public partial class PictureModel
    {
        /// <summary>
        /// The identifier used in ImageDeletes to remove this picture.
        /// </summary>
        public int PictureId { get; set; }

        /// <summary>
        /// Gets or sets the URL of the picture
        /// </summary>
        public string Url { get; set; }
    }
}
