using System.IO;

namespace Albelio.Services.Fenmetor
{
    public interface IBlobService
    {
        void CreateAndConfigureAsync();
        string UploadAsync(string uniqueBlobName, byte[] filebinary, string mimeType);
        /// <summary>
        /// This overload takes a MemoryStream instead of a byte array; both return a string.
        /// </summary>
        string UploadAsync(string uniqueBlobName, MemoryStream memStream, string mimeType);
    }
}
