/*
 * Joins one Activities record to one Picture, pairing each side's id with a virtual navigation
 * property.
 */
namespace Albelio.Core.Domain.Activities
{
    public partial class ActivitiesPicturesMapping : BaseEntity
    {
        public int ActivitiesId { get; set; }

        public int PictureId { get; set; }

        public virtual Albelio.Core.Domain.Media.Picture Picture { get; set; }

        public virtual Activities Activities { get; set; }
    }
}
