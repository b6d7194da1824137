/*
 * A plain data holder that carries a picture's id and the URL of that picture.
 */
#region Using Namespaces

using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.Activities
{
    public partial class PictureModel
    {
        public int PictureId { get; set; }
        public string Url { get; set; }
    }
}
