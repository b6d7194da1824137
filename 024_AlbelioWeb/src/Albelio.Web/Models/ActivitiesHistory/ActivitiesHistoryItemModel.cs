/*
 * Item model for an activity history entry: title, full text, creation time and SEO meta fields.
 * Unlike ActivitiesModel it has no short text, pictures or language.
 */
#region Using Namespaces

using System;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.ActivitiesHistory
{
    public partial class ActivitiesHistoryItemModel : BaseAlbelioEntityModel
    {
        public string Title { get; set; }
        public string Full { get; set; }
        public DateTime CreatedOn { get; set; }
        public string MetaKeywords { get; set; }
        public string MetaDescription { get; set; }
        public string MetaTitle { get; set; }
    }
}
