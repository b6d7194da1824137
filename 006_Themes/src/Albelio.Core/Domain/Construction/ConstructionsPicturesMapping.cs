using Albelio.Core.Domain.Media;

namespace Albelio.Core.Domain.Construction
{
    public partial class ConstructionsPicturesMapping : BaseEntity
    {
        /// <summary>
        /// Gets or sets the construction identifier
        /// </summary>
        public int ConstructionId { get; set; }

        /// <summary>
        /// Gets or sets the picture identifier
        /// </summary>
        public int PictureId { get; set; }

        /// <summary>
        /// Gets or sets the display order
        /// </summary>
        public int DisplayOrder { get; set; }

        /// <summary>
        /// Gets or sets the picture
        /// </summary>
        public virtual Picture Picture { get; set; }

        /// <summary>
        /// Gets or sets the construction
        /// </summary>
        public virtual Constructions Constructions { get; set; }
    }
}
