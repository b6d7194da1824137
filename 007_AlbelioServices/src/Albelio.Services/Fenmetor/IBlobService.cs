/*
 * Contract for blob storage: asynchronous setup, then uploads of bytes or a memory stream, each
 * returning a string.
 */
using System.IO;
using System.Threading.Tasks;

namespace Albelio.Services.Fenmetor
{
    public interface IBlobService
    {
        Task CreateAndConfigureAsync();
        string UploadAsync(string uniqueBlobName, byte[] filebinary, string mimeType);
        string UploadAsync(string uniqueBlobName, MemoryStream memStream, string mimeType);
    }
}
