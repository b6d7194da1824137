// Stand-in for the later platform version: its pictures, as the plug-ins call them.
namespace Albelio.Core.Domain.Media
{
    public partial class Picture : BaseEntity
    {
        public string MimeType { get; set; }

        public string SeoFilename { get; set; }
    }
}

namespace Albelio.Services.Media
{
    using Albelio.Core.Domain.Media;

    public interface IPictureService
    {
        Task<Picture> InsertPictureAsync(byte[] pictureBinary, string mimeType, string seoFilename);

        Task<Picture> GetPictureByIdAsync(int pictureId);

        Task DeletePictureAsync(Picture picture);

        /// <summary>
        /// The picture's URL; an empty string for a missing picture when no default picture is wanted
        /// </summary>
        Task<string> GetPictureUrlAsync(int pictureId, int targetSize = 0, bool showDefaultPicture = true);
    }
}
