using System;
using System.IO;
using System.Linq;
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
        private const string ThumbsPath = "~/content/images/thumbs/";
        private const string DefaultImagesPath = "~/content/images/";

        private readonly IRepository<Picture> _pictureRepository;
        private readonly IEventPublisher _eventPublisher;

        public PictureService(IRepository<Picture> pictureRepository, IEventPublisher eventPublisher)
        {
            this._pictureRepository = pictureRepository;
            this._eventPublisher = eventPublisher;
        }

        protected virtual string GetFileExtensionFromMimeType(string mimeType)
        {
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
            if (pictureId == 0)
                return null;
            return _pictureRepository.GetById(pictureId);
        }

        public virtual string GetPictureUrl(Picture picture, int targetSize = 0)
        {
            if (picture == null || picture.PictureBinary == null || picture.PictureBinary.Length == 0)
                return "";

            var seoFileName = string.IsNullOrEmpty(picture.SeoFilename) ? "" : "_" + picture.SeoFilename;
            var thumbFileName = string.Format("{0}{1}{2}.{3}", picture.Id.ToString("0000000"), seoFileName,
                targetSize == 0 ? "" : "_" + targetSize, GetFileExtensionFromMimeType(picture.MimeType));
            var thumbFilePath = Path.Combine(CommonHelper.MapPath(ThumbsPath), thumbFileName);
            if (!File.Exists(thumbFilePath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(thumbFilePath));
                File.WriteAllBytes(thumbFilePath, picture.PictureBinary);
            }

            var path = ThumbsPath + thumbFileName;
            return HostingEnvironment.IsHosted ? VirtualPathUtility.ToAbsolute(path) : path.Substring(1);
        }

        public virtual string GetPictureUrl(Picture picture, int targetSize, bool showDefaultPicture, string storeLocation = null,
            PictureType defaultPictureType = PictureType.Entity)
        {
            var url = GetPictureUrl(picture, targetSize);
            if (string.IsNullOrEmpty(url) && showDefaultPicture)
            {
                var path = DefaultImagesPath + "default-image.png";
                url = HostingEnvironment.IsHosted ? VirtualPathUtility.ToAbsolute(path) : path.Substring(1);
            }
            return url;
        }

        public virtual Picture InsertPicture(byte[] pictureBinary, string mimeType, string seoFilename, bool isNew = true)
        {
            return InsertPicture(pictureBinary, mimeType, seoFilename, null, null, isNew);
        }

        public virtual Picture InsertPicture(byte[] pictureBinary, string mimeType, string seoFilename, string altAttribute,
            string titleAttribute, bool isNew = true)
        {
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
            _eventPublisher.EntityInserted(picture);
            return picture;
        }

        public virtual void DeletePicture(Picture picture)
        {
            if (picture == null)
                throw new ArgumentNullException(nameof(picture));

            var thumbsFolder = CommonHelper.MapPath(ThumbsPath);
            if (Directory.Exists(thumbsFolder))
                foreach (var file in Directory.GetFiles(thumbsFolder, picture.Id.ToString("0000000") + "*.*"))
                    File.Delete(file);

            _pictureRepository.Delete(picture);
            _eventPublisher.EntityDeleted(picture);
        }
    }
}
