/*
 * Form for linking a topic to a nutritionist: the nutritionist id, the TopicId chosen from
 * AvailableTopics, and the Marked and Enabled flags.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class OnlineNutrutionistXTopicAddNewModel : BaseAlbelioEntityModel
    {
        public OnlineNutrutionistXTopicAddNewModel()
        {
            // The topic list starts empty, so the dropdown can render before options are loaded.
            AvailableTopics = new List<SelectListItem>();
        }

        public int NutritionistId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.Topic.Name")]
        public int TopicId { get; set; }

        public bool Marked { get; set; }

        public bool Enabled { get; set; }

        public IList<SelectListItem> AvailableTopics { get; set; }
    }
}
