/*
 * Admin form model for a five-slide carousel widget: each slide has a picture id, a text and a
 * link, and the form also holds autoplay, period, duration, effect and marker position. Every
 * value is paired with a bool named with the _OverrideForStore suffix, and
 * ActiveStoreScopeConfiguration holds the store scope the form was filled for. The model carries
 * no logic; the labels come from localized resource keys.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Plugin.Widgets.MetroCarousel.Models
{
    public class ConfigurationModel : BaseAlbelioModel
    {
        /// <summary>
        /// Store scope id the values were loaded for, kept in the form alongside the per-value
        /// override flags.
        /// </summary>
        public int ActiveStoreScopeConfiguration { get; set; }

        /// <summary>
        /// Picture ids are ints, while the public model later carries URLs instead of ids.
        /// </summary>
        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Picture1")]
        public int Picture1Id { get; set; }
        public bool Picture1Id_OverrideForStore { get; set; }

        /// <summary>
        /// All five text fields share the resource key "Plugins.Widgets.MetroCarousel.Text" and all
        /// five links share "...Link". Only the pictures have numbered keys, so slides 1 to 5 show
        /// identical labels for text and link.
        /// </summary>
        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Text")]
        public string Text1 { get; set; }
        public bool Text1_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Link")]
        public string Link1 { get; set; }
        public bool Link1_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Picture2")]
        public int Picture2Id { get; set; }
        public bool Picture2Id_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Text")]
        public string Text2 { get; set; }
        public bool Text2_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Link")]
        public string Link2 { get; set; }
        public bool Link2_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Picture3")]
        public int Picture3Id { get; set; }
        public bool Picture3Id_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Text")]
        public string Text3 { get; set; }
        public bool Text3_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Link")]
        public string Link3 { get; set; }
        public bool Link3_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Picture4")]
        public int Picture4Id { get; set; }
        public bool Picture4Id_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Text")]
        public string Text4 { get; set; }
        public bool Text4_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Link")]
        public string Link4 { get; set; }
        public bool Link4_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Picture5")]
        public int Picture5Id { get; set; }
        public bool Picture5Id_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Text")]
        public string Text5 { get; set; }
        public bool Text5_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Link")]
        public string Link5 { get; set; }
        public bool Link5_OverrideForStore { get; set; }

        /// <summary>
        /// Autoplay is the only bool setting. Its flag follows the same _OverrideForStore pattern
        /// as every other value.
        /// </summary>
        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.AutoPlay")]
        public bool AutoPlay { get; set; }
        public bool AutoPlay_OverrideForStore { get; set; }

        /// <summary>
        /// Period is a string, not a number, so any parsing or range check is left to the code that
        /// reads it.
        /// </summary>
        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Period")]
        public string Period { get; set; }
        public bool Period_OverrideForStore { get; set; }

        /// <summary>
        /// Duration is also kept as a string and is passed on unparsed, in the same way as Period.
        /// </summary>
        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Duration")]
        public string Duration { get; set; }
        public bool Duration_OverrideForStore { get; set; }

        /// <summary>
        /// Effect and MarkerPosition are free strings here, and the model itself limits them to no
        /// set of values.
        /// </summary>
        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.Effect")]
        public string Effect { get; set; }
        public bool Effect_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.MetroCarousel.MarkerPosition")]
        public string MarkerPosition { get; set; }
        public bool MarkerPosition_OverrideForStore { get; set; }
    }
}
