using System;
using System.IO;
using System.Web.Mvc;
using Albelio.Services.Media;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// The admin picture upload that the picture fields of admin pages post to
    /// </summary>
    public partial class PictureController : BaseAdminController
    {
        private readonly IPictureService _pictureService;

        public PictureController(IPictureService pictureService)
        {
            this._pictureService = pictureService;
        }

        /// <summary>
        /// Keeps the posted image as a new picture and answers its id and URL
        /// </summary>
        [HttpPost]
        public virtual ActionResult AsyncUpload()
        {
            var file = Request.Files.Count > 0 ? Request.Files[0] : null;
            if (file == null || file.ContentLength == 0)
                return Json(new { success = false, message = "No file uploaded" });

            byte[] binary;
            using (var stream = new MemoryStream())
            {
                file.InputStream.CopyTo(stream);
                binary = stream.ToArray();
            }

            try
            {
                var picture = _pictureService.InsertPicture(binary, file.ContentType, null, validateBinary: true);
                return Json(new { success = true, pictureId = picture.Id, imageUrl = _pictureService.GetPictureUrl(picture, 100) });
            }
            catch (ArgumentException exc)
            {
                return Json(new { success = false, message = exc.Message });
            }
        }
    }
}
