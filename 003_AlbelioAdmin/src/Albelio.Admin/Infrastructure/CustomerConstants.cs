using System.ComponentModel.Design;
using System.Web;
using Albelio.Core.Infrastructure;
using Albelio.Core.Domain.Media;

namespace Albelio.Admin.Infrastructure
{
    public class CustomerConstants
    {
        public static string AnonymizedField {
            get;
        } = "**********";

        public static int MaxUploadSizeMB => EngineContext.Current.Resolve<MediaSettings>().MaxFileSize;
        public static int MaxUploadSizeB => MaxUploadSizeMB * 1024 * 1024;

        /// <summary>
        /// The characters a file title may not hold, separated by spaces
        /// </summary>
        public static string FileTitleForbiddenCharacters => "\\ / : * ? \" < > |";
    }
}
