/*
 * Joins one Works record to one Picture, pairing WorkId and PictureId with virtual navigation
 * properties.
 */
namespace Albelio.Core.Domain.Works
{
    public partial class WorksPicturesMapping : BaseEntity
    {
        public int WorkId { get; set; }

        public int PictureId { get; set; }

        public virtual Albelio.Core.Domain.Media.Picture Picture { get; set; }

        public virtual Works Works { get; set; }
    }
}
