/*
 * Data handed to the public carousel view: a picture URL, text and link for each of five slides,
 * plus the playback options. Unlike the configuration model it holds ready URLs instead of picture
 * ids and has no store override flags.
 */
using Albelio.Web.Framework.Mvc;

namespace Albelio.Plugin.Widgets.MetroCarousel.Models
{
    public class PublicInfoModel : BaseAlbelioModel
    {
        public string Picture1Url { get; set; }

        public string Text1 { get; set; }

        public string Link1 { get; set; }

        public string Picture2Url { get; set; }

        public string Text2 { get; set; }

        public string Link2 { get; set; }

        public string Picture3Url { get; set; }

        public string Text3 { get; set; }

        public string Link3 { get; set; }

        public string Picture4Url { get; set; }

        public string Text4 { get; set; }

        public string Link4 { get; set; }

        public string Picture5Url { get; set; }

        public string Text5 { get; set; }

        public string Link5 { get; set; }

        public bool AutoPlay { get; set; }

        /// <summary>
        /// Period and Duration stay strings here as well, exactly as entered in the configuration.
        /// </summary>
        public string Period { get; set; }

        public string Duration { get; set; }

        public string Effect { get; set; }

        public string MarkerPosition { get; set; }
    }
}
