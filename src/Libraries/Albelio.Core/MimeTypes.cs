/*
 * MIME type strings for common image formats and xlsx spreadsheets, kept as constants.
 */
namespace Albelio.Core
{
    /// <summary>
    /// MIME types
    /// </summary>
    public static class MimeTypes
    {
        public const string ImageBmp = "image/bmp";
        public const string ImageGif = "image/gif";
        public const string ImageJpeg = "image/jpeg";
        public const string ImagePng = "image/png";
        public const string ImageTiff = "image/tiff";
        public const string TextXlsx = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
    }
}
