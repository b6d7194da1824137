using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Stores;

namespace Albelio.Services.Common
{
    /// <summary>
    /// BuildICSFile returns a file path, not the file's contents.
    /// </summary>
    public interface IIcsFileService
    {
        /// <summary>
        /// Builds an .ics file for an Consultation
        /// </summary>
        /// <param name="consultation">Consultation</param>
        /// <param name="store">Store</param>
        /// <returns>File path</returns>
        string BuildICSFile(Consultation consultation, Store store);
    }
}
