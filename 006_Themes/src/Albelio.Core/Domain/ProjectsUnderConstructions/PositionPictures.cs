namespace Albelio.Core.Domain.ProjectsUnderConstructions
{
    public partial class PositionPictures : BaseEntity
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name { get; set; }
    }
}
