/*
 * Holds the carousel's stored configuration: five slots, each pairing a picture id with optional
 * text and link, plus slideshow options. Install fills slots 1 to 3 and leaves 4 and 5 at their
 * defaults.
 */
using Albelio.Core.Configuration;

namespace Albelio.Plugin.Widgets.MetroCarousel
{
    public class MetroCarouselSettings : ISettings
    {
        public int Picture1Id { get; set; }
        public string Text1 { get; set; }
        public string Link1 { get; set; }

        public int Picture2Id { get; set; }
        public string Text2 { get; set; }
        public string Link2 { get; set; }

        public int Picture3Id { get; set; }
        public string Text3 { get; set; }
        public string Link3 { get; set; }

        public int Picture4Id { get; set; }
        public string Text4 { get; set; }
        public string Link4 { get; set; }

        public int Picture5Id { get; set; }
        public string Text5 { get; set; }
        public string Link5 { get; set; }

        public bool AutoPlay { get; set; }
        /// <summary>
        /// Period and Duration hold millisecond counts as strings, such as "3000" and "2000".
        /// </summary>
        public string Period { get; set; }
        public string Duration { get; set; }
        public string Effect { get; set; }
        public string MarkerPosition { get; set; }
    }
}
