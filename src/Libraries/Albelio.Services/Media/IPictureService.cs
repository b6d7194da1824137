using Albelio.Core.Domain.Media;

namespace Albelio.Services.Media
{
    /// <summary>
    /// Picture service
    /// </summary>
    public partial interface IPictureService
    {
        Picture GetPictureById(int pictureId);

        /// <summary>
        /// Gets the URL the program serves the picture at ("" for no picture: no default picture is shipped)
        /// </summary>
        string GetPictureUrl(Picture picture, int targetSize = 0, bool showDefaultPicture = true,
            string storeLocation = null, PictureType defaultPictureType = PictureType.Entity);

        Picture InsertPicture(byte[] pictureBinary, string mimeType, string seoFilename, bool isNew = true);

        void DeletePicture(Picture picture);
    }
}
