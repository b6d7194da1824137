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
        /// Inserts a picture; with validateBinary the binary must be an image the program can read
        /// </summary>
        Picture InsertPicture(byte[] pictureBinary, string mimeType, string seoFilename, bool isNew = true, bool validateBinary = false);

        void DeletePicture(Picture picture);
    }
}
