/*
 * Describes an uploaded file by its name, size and path.
 */
namespace Albelio.Admin.Models.UploadedFile
{
    public class UploadFileModel
    {
        public string Name { get; set; }
        public long Size { get; set; }
        public string Path { get; set; }
    }
}
