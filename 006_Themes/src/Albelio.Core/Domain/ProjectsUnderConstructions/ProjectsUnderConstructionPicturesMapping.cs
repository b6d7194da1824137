using Albelio.Core.Domain.Media;

namespace Albelio.Core.Domain.ProjectsUnderConstructions
{
    public partial class ProjectsUnderConstructionPicturesMapping : BaseEntity
    {
        /// <summary>
        /// Gets or sets the project under construction identifier
        /// </summary>
        public int ProjectsUnderConstructionId { get; set; }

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
        /// Gets or sets the project under construction
        /// </summary>
        public virtual ProjectsUnderConstruction ProjectsUnderConstruction { get; set; }
    }
}
