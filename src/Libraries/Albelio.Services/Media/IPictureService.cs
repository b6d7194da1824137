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
        /// Gets the URL the program serves the picture at ("" for no picture)
        /// </summary>
        string GetPictureUrl(Picture picture, int targetSize = 0);

        /// <summary>
        /// Gets the URL of the picture; with showDefaultPicture, that of the default picture of the type where there is none
        /// </summary>
        string GetPictureUrl(Picture picture, int targetSize, bool showDefaultPicture, string storeLocation = null,
            PictureType defaultPictureType = PictureType.Entity);

        Picture InsertPicture(byte[] pictureBinary, string mimeType, string seoFilename, bool isNew = true);

        Picture InsertPicture(byte[] pictureBinary, string mimeType, string seoFilename, string altAttribute,
            string titleAttribute, bool isNew = true);

        void DeletePicture(Picture picture);
    }
}
