// Stand-in for the later platform version: the admin picture upload that picture fields of plug-in pages post to.
using Albelio.Services.Media;
using Albelio.Web.Framework.Mvc.Filters;
using Microsoft.AspNetCore.Mvc;

namespace Albelio.Host4.Controllers;

[AuthorizeAdmin]
[Area("Admin")]
public class PictureController(IPictureService pictureService) : Controller
{
    /// <summary>
    /// Keeps the posted image as a new picture
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> AsyncUpload()
    {
        var file = Request.Form.Files.FirstOrDefault();
        if (file == null || !file.ContentType.StartsWith("image/"))
            return Json(new { success = false, message = "No image file uploaded" });

        using var stream = new MemoryStream();
        await file.CopyToAsync(stream);
        var picture = await pictureService.InsertPictureAsync(stream.ToArray(), file.ContentType, Path.GetFileNameWithoutExtension(file.FileName));
        return Json(new { success = true, pictureId = picture.Id, imageUrl = await pictureService.GetPictureUrlAsync(picture.Id) });
    }
}
