using System;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Fenmetor.Press
{
    /// <summary>
    /// A press clipping to add
    /// </summary>
    public partial class PressModel : BaseAlbelioModel
    {
        /// <summary>
        /// The add form carries no entity Id. PressLineModel adds an Id and PictureUrl for listing.
        /// </summary>
        public string Title { get; set; }

        public int PictureId { get; set; }

        public DateTime PressDate { get; set; }

        public int DisplayOrder { get; set; }
    }

    /// <summary>
    /// A press clipping of the list
    /// </summary>
    public partial class PressLineModel : BaseAlbelioEntityModel
    {
        public string Title { get; set; }

        public int PictureId { get; set; }

        /// <summary>
        /// For display only. The picture itself is identified by PictureId.
        /// </summary>
        public string PictureUrl { get; set; }

        public DateTime PressDate { get; set; }

        public int DisplayOrder { get; set; }
    }
}
