using System.Collections.Generic;
using Albelio.Admin.Models.Fenmetor.Homepage;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Fenmetor.Topics
{
    /// <summary>
    /// A topic of the home page with its banners' forms, one a viewport
    /// </summary>
    public partial class HomepageTopicModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// Items starts empty, never null, so a topic with no banners still renders.
        /// </summary>
        public HomepageTopicModel()
        {
            Items = new List<HomepageTopicItemModel>();
        }

        public int Category { get; set; }

        public string Name { get; set; }

        public int DisplayOrder { get; set; }

        public bool Published { get; set; }

        public IList<HomepageTopicItemModel> Items { get; set; }
    }
}

namespace Albelio.Admin.Models.Fenmetor.Homepage
{
    /// <summary>
    /// A banner of a home page topic in one viewport (0 mobile, 1 tablet, 2 desktop)
    /// </summary>
    public partial class HomepageTopicItemModel : BaseAlbelioEntityModel
    {
        public int HomepageId { get; set; }

        /// <summary>
        /// Expected to be 0, 1 or 2. Any other value matches none of the three viewports.
        /// </summary>
        public int Viewport { get; set; }

        public int PictureId { get; set; }

        public string PictureUrl { get; set; }

        public string Title { get; set; }

        public string NavigateTo { get; set; }

        public int DisplayOrder { get; set; }
    }
}
