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
        string GetPictureUrl(int pictureId, int targetSize = 0, bool showDefaultPicture = true,
            string storeLocation = null, PictureType defaultPictureType = PictureType.Entity);

        string GetPictureUrl(Picture picture, int targetSize = 0, bool showDefaultPicture = true,
            string storeLocation = null, PictureType defaultPictureType = PictureType.Entity);

        /// <summary>
        /// Inserts a picture; with validateBinary the binary must be a picture (else ArgumentException), and one
        /// larger than MediaSettings.MaximumImageSize is scaled down to it
        /// </summary>
        Picture InsertPicture(byte[] pictureBinary, string mimeType, string seoFilename,
            string altAttribute = null, string titleAttribute = null, bool isNew = true, bool validateBinary = false);

        /// <summary>
        /// Inserts a picture (the form without alt and title attributes)
        /// </summary>
        Picture InsertPicture(byte[] pictureBinary, string mimeType, string seoFilename, bool isNew, bool validateBinary = true);

        void DeletePicture(Picture picture);

        byte[] LoadPictureBinary(Picture picture);

        /// <summary>
        /// Gets the SEO file name of a picture made of a name
        /// </summary>
        string GetPictureSeName(string name);

        /// <summary>
        /// Updates a picture (its copies in the thumbs folder are made again on next request)
        /// </summary>
        Picture UpdatePicture(int pictureId, byte[] pictureBinary, string mimeType, string seoFilename,
            string altAttribute = null, string titleAttribute = null, bool isNew = true, bool validateBinary = true);

        Picture SetSeoFilename(int pictureId, string seoFilename);
    }
}
