/*
 * Edit model for one topic: a name, HTML details, a deleted flag, a preformatted creation date, a
 * picture id and a display order. Locales carries a translated Name and Details for each language,
 * and each entry is keyed by LanguageId. No validator attribute is attached here.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class OnlineNutritionistTopicModel : BaseAlbelioEntityModel, ILocalizedModel<OnlineNutritionistTopicLocalizedModel>
    {
        #region Ctor

        public OnlineNutritionistTopicModel()
        {
            // Locales starts empty, so a new topic can be edited before any translations exist.
            Locales = new List<OnlineNutritionistTopicLocalizedModel>();
        }

        #endregion

        /// <summary>
        /// Overridden so the inherited Id can carry a display name.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Name")]
        public string Name { get; set; }

        /// <summary>
        /// AllowHtml lets the details, here and in each locale, contain markup.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Description")]
        [AllowHtml]
        public string Details { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Deleted")]
        public bool Deleted { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionistTopics.List.CreatedDate")]
        public string CreatedDate { get; set; }

        /// <summary>
        /// UIHint selects the Picture editor template for this id; the id stays 0 until a value is
        /// bound.
        /// </summary>
        [UIHint("Picture")]
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Topic.PictureId")]
        public int PictureId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Topic.DisplayOrder")]
        public int DisplayOrder { get; set; }

        //locales
        public IList<OnlineNutritionistTopicLocalizedModel> Locales { get; set; }
    }

    public class OnlineNutritionistTopicLocalizedModel : ILocalizedModelLocal
    {
        /// <summary>
        /// The language into which this Name and Details pair translates.
        /// </summary>
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Name")]
        public string Name { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Description")]
        [AllowHtml]
        public string Details { get; set; }
    }
}
