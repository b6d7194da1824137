using System;
using Albelio.Core;

namespace Albelio.Services.Fenmetor.Press
{
    /// <summary>
    /// A press clipping: a picture with its title and date
    /// </summary>
    public class Press : BaseEntity
    {
        public string Title { get; set; }

        /// <summary>
        /// PressService.Update keeps the stored picture when this is 0 or less.
        /// </summary>
        public int PictureId { get; set; }

        public DateTime? PressDate { get; set; }

        public int DisplayOrder { get; set; }
    }
}
