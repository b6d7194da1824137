/*
 * Stores pictures with their binaries in the picture repository and serves each one from a file in
 * the thumbs folder, which is written on the first URL request and scaled to the requested size.
 * Inserts and updates can first pass the binary through ValidatePicture, which rejects
 * non-pictures and scales oversize ones down to MediaSettings.MaximumImageSize. Thumb file names
 * start with the picture id padded to seven digits, and DeletePictureThumbs finds the copies by
 * that prefix. Updates that change the binary or SEO name remove those copies, and so do
 * deletions. Each insert, update and delete publishes its entity event after the repository call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Hosting;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Media;
using Albelio.Services.Events;

namespace Albelio.Services.Media
{
    /// <summary>
    /// Picture service: pictures are kept in the database; the URL of a picture is that of its copy
    /// in the thumbs folder, written on first request
    /// </summary>
    public partial class PictureService : IPictureService
    {
        /// <summary>
        /// App-relative path: GetPictureUrl maps it to disk with CommonHelper.MapPath and, when
        /// hosted, turns it into an absolute URL path.
        /// </summary>
        private const string ThumbsPath = "~/content/images/thumbs/";

        private readonly IRepository<Picture> _pictureRepository;
        private readonly IEventPublisher _eventPublisher;
        private readonly MediaSettings _mediaSettings;

        public PictureService(IRepository<Picture> pictureRepository, IEventPublisher eventPublisher, MediaSettings mediaSettings)
        {
            this._pictureRepository = pictureRepository;
            this._eventPublisher = eventPublisher;
            this._mediaSettings = mediaSettings;
        }

        /// <summary>
        /// Checks that the binary is a picture (ArgumentException if not) and scales one larger than
        /// MediaSettings.MaximumImageSize down to it, kept in its own format
        /// </summary>
        protected virtual byte[] ValidatePicture(byte[] pictureBinary, string mimeType)
        {
            // Image.FromStream reports an undecodable binary with ArgumentException,
            // ExternalException or OutOfMemoryException. All three become one ArgumentException
            // for callers. A null binary is read as an empty stream, so it fails the same way.
            Image image;
            try
            {
                image = Image.FromStream(new MemoryStream(pictureBinary ?? new byte[0]));
            }
            catch (Exception exc) when (exc is ArgumentException || exc is ExternalException || exc is OutOfMemoryException)
            {
                throw new ArgumentException("The file is not a picture", nameof(pictureBinary), exc);
            }

            // Only the Image is disposed. Its MemoryStream stays open while the image lives, as
            // GDI+ requires for images loaded from a stream.
            using (image)
            {
                var maxSize = _mediaSettings.MaximumImageSize;
                // A MaximumImageSize of zero or less turns scaling off. When both sides fit, for
                // example 800x600 against a limit of 1024, the original array comes back
                // unchanged.
                if (maxSize <= 0 || (image.Width <= maxSize && image.Height <= maxSize))
                    return pictureBinary;

                return ResizePicture(image, maxSize);
            }
        }

        /// <summary>
        /// Scales a picture so that its larger side is the target size, kept in its own format
        /// </summary>
        protected virtual byte[] ResizePicture(Image image, int targetSize)
        {
            // Both sides use one ratio, so the aspect is kept: 3000x2000 at a target of 1000 gives
            // a ratio of 1/3, so 1000x667 (666.67 rounded).
            var ratio = (double)targetSize / Math.Max(image.Width, image.Height);
            // A thin picture could round a side to 0, which Bitmap rejects: 4000x2 at 100 gives 2
            // × 0.025 = 0.05, which rounds to 0 and is raised to 1.
            var width = Math.Max(1, (int)Math.Round(image.Width * ratio));
            var height = Math.Max(1, (int)Math.Round(image.Height * ratio));
            // JPEG, PNG, GIF, BMP and TIFF pictures are saved in their own format. Any other raw
            // format is saved as PNG.
            var format = image.RawFormat.Equals(ImageFormat.Jpeg) || image.RawFormat.Equals(ImageFormat.Png) ||
                image.RawFormat.Equals(ImageFormat.Gif) || image.RawFormat.Equals(ImageFormat.Bmp) ||
                image.RawFormat.Equals(ImageFormat.Tiff) ? image.RawFormat : ImageFormat.Png;
            using (var resized = new Bitmap(width, height))
            using (var graphics = Graphics.FromImage(resized))
            using (var output = new MemoryStream())
            {
                // Bicubic sampling keeps downscaled pictures smooth. The new Bitmap's default
                // 32-bit ARGB format keeps an alpha channel.
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, width, height);
                resized.Save(output, format);
                return output.ToArray();
            }
        }

        /// <summary>
        /// The thumb of a picture at a target size: one larger is scaled down to it; a smaller one, or a binary that
        /// is no picture, is kept as it is
        /// </summary>
        protected virtual byte[] ResizePicture(byte[] pictureBinary, int targetSize)
        {
            try
            {
                // A picture that already fits the target on both sides is never enlarged: with a
                // target of 300, a 200x150 picture keeps its bytes.
                using (var image = Image.FromStream(new MemoryStream(pictureBinary)))
                    return image.Width <= targetSize && image.Height <= targetSize ? pictureBinary : ResizePicture(image, targetSize);
            }
            catch (Exception exc) when (exc is ArgumentException || exc is ExternalException || exc is OutOfMemoryException)
            {
                // A binary GDI+ cannot decode is still written as the thumb, unchanged, instead of
                // failing the URL request.
                return pictureBinary;
            }
        }

        protected virtual string GetFileExtensionFromMimeType(string mimeType)
        {
            // The part after the last slash becomes the extension. image/pjpeg gives jpg and
            // image/x-png gives png. A null type, or one ending in a slash, gives bin. Others pass
            // through unchanged, so image/jpeg gives jpeg.
            var parts = (mimeType ?? "").Split('/');
            var lastPart = parts[parts.Length - 1];
            switch (lastPart)
            {
                case "pjpeg":
                    return "jpg";
                case "x-png":
                    return "png";
                case "x-icon":
                    return "ico";
                default:
                    return string.IsNullOrEmpty(lastPart) ? "bin" : lastPart;
            }
        }

        public virtual Picture GetPictureById(int pictureId)
        {
            // Id 0 stands for no picture, so the repository is not queried.
            if (pictureId == 0)
                return null;
            return _pictureRepository.GetById(pictureId);
        }

        public virtual string GetPictureUrl(int pictureId, int targetSize = 0, bool showDefaultPicture = true,
            string storeLocation = null, PictureType defaultPictureType = PictureType.Entity)
        {
            return GetPictureUrl(GetPictureById(pictureId), targetSize, showDefaultPicture, storeLocation, defaultPictureType);
        }

        public virtual string GetPictureUrl(Picture picture, int targetSize = 0, bool showDefaultPicture = true,
            string storeLocation = null, PictureType defaultPictureType = PictureType.Entity)
        {
            if (picture == null || picture.PictureBinary == null || picture.PictureBinary.Length == 0)
                return "";

            var seoFileName = string.IsNullOrEmpty(picture.SeoFilename) ? "" : "_" + picture.SeoFilename;
            // Picture 42 with SEO name red-apple, MIME type image/jpeg and size 300 gives
            // 0000042_red-apple_300.jpeg. Size 0 means the full picture and drops the size part.
            var thumbFileName = string.Format("{0}{1}{2}.{3}", picture.Id.ToString("0000000"), seoFileName,
                targetSize == 0 ? "" : "_" + targetSize, GetFileExtensionFromMimeType(picture.MimeType));
            var thumbFilePath = Path.Combine(CommonHelper.MapPath(ThumbsPath), thumbFileName);
            // The file is written only when it is missing, so an existing thumb is served as it is
            // until DeletePictureThumbs removes it.
            if (!File.Exists(thumbFilePath))
            {
                System.IO.Directory.CreateDirectory(Path.GetDirectoryName(thumbFilePath));
                // Size 0 writes the stored binary as it is. Other sizes go through the thumb
                // resize, which never enlarges.
                File.WriteAllBytes(thumbFilePath, targetSize == 0 ? picture.PictureBinary : ResizePicture(picture.PictureBinary, targetSize));
            }

            var path = ThumbsPath + thumbFileName;
            // Under ASP.NET hosting the ~ path gains the application's virtual directory. Outside
            // hosting only the leading ~ is cut off, giving /content/images/thumbs/...
            return HostingEnvironment.IsHosted ? VirtualPathUtility.ToAbsolute(path) : path.Substring(1);
        }

        public virtual Picture InsertPicture(byte[] pictureBinary, string mimeType, string seoFilename,
            string altAttribute = null, string titleAttribute = null, bool isNew = true, bool validateBinary = false)
        {
            // Validation is off by default in this overload, so the binary is stored as given.
            if (validateBinary)
                pictureBinary = ValidatePicture(pictureBinary, mimeType);

            var picture = new Picture
            {
                PictureBinary = pictureBinary,
                MimeType = mimeType,
                SeoFilename = seoFilename,
                AltAttribute = altAttribute,
                TitleAttribute = titleAttribute,
                IsNew = isNew
            };
            _pictureRepository.Insert(picture);
            // The entity event follows the repository insert, so its consumers get the stored
            // picture.
            _eventPublisher.EntityInserted(picture);
            return picture;
        }

        public virtual Picture InsertPicture(byte[] pictureBinary, string mimeType, string seoFilename, bool isNew, bool validateBinary = true)
        {
            // Passes null alt and title attributes. Unlike the long form, validateBinary defaults
            // to true here.
            return InsertPicture(pictureBinary, mimeType, seoFilename, null, null, isNew, validateBinary);
        }

        public virtual byte[] LoadPictureBinary(Picture picture)
        {
            if (picture == null)
                throw new ArgumentNullException(nameof(picture));
            return picture.PictureBinary;
        }

        public virtual string GetPictureSeName(string name)
        {
            return Seo.SeoExtensions.GetSeName(name);
        }

        public virtual Picture UpdatePicture(int pictureId, byte[] pictureBinary, string mimeType, string seoFilename,
            string altAttribute = null, string titleAttribute = null, bool isNew = true, bool validateBinary = true)
        {
            var picture = GetPictureById(pictureId);
            // An unknown id returns null rather than throwing, unlike SetSeoFilename.
            if (picture == null)
                return null;
            // The binary check below compares references. A validated or newly read array counts
            // as a change even with identical bytes, and its thumbs are cleared. SetSeoFilename
            // passes the stored array itself, so for it only a name change counts.
            if (validateBinary)
                pictureBinary = ValidatePicture(pictureBinary, mimeType);

            //the copies of the old binary or name are made again
            if (seoFilename != picture.SeoFilename || pictureBinary != picture.PictureBinary)
                DeletePictureThumbs(picture);

            // Every field is overwritten, so callers must pass the current alt and title
            // attributes to keep them; null clears them.
            picture.PictureBinary = pictureBinary;
            picture.MimeType = mimeType;
            picture.SeoFilename = seoFilename;
            picture.AltAttribute = altAttribute;
            picture.TitleAttribute = titleAttribute;
            picture.IsNew = isNew;
            _pictureRepository.Update(picture);
            _eventPublisher.EntityUpdated(picture);
            return picture;
        }

        public virtual Picture SetSeoFilename(int pictureId, string seoFilename)
        {
            var picture = GetPictureById(pictureId);
            // Throws for an unknown id, whereas UpdatePicture would return null.
            if (picture == null)
                throw new ArgumentException("No picture found with the specified id");
            // An unchanged name skips the update and its event. Otherwise the picture is saved
            // again with its own binary and attributes, with no validation and marked new. Its
            // thumbs are deleted because the name is part of their file names.
            if (seoFilename != picture.SeoFilename)
                picture = UpdatePicture(picture.Id, picture.PictureBinary, picture.MimeType, seoFilename,
                    picture.AltAttribute, picture.TitleAttribute, true, false);
            return picture;
        }

        protected virtual void DeletePictureThumbs(Picture picture)
        {
            var thumbsFolder = CommonHelper.MapPath(ThumbsPath);
            // A missing folder means no thumb was ever written. The pattern matches the
            // seven-digit id prefix GetPictureUrl gives each thumb of this picture, whatever its
            // size or SEO name.
            if (System.IO.Directory.Exists(thumbsFolder))
                foreach (var file in System.IO.Directory.GetFiles(thumbsFolder, picture.Id.ToString("0000000") + "*.*"))
                    File.Delete(file);
        }

        public virtual void DeletePicture(Picture picture)
        {
            if (picture == null)
                throw new ArgumentNullException(nameof(picture));

            // Thumbs are removed before the row. If the delete then fails, GetPictureUrl simply
            // writes them again.
            DeletePictureThumbs(picture);

            _pictureRepository.Delete(picture);
            _eventPublisher.EntityDeleted(picture);
        }
    }
}
