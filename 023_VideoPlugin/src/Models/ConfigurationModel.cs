/*
 * Holds the video widget's configuration page state as a mutable record: store-scoped settings,
 * each paired with a boolean _OverrideForStore flag, license status, fields of an add-video form
 * with preset defaults, the existing video list and the widget-zone choices.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Web.Framework.Models;
using Albelio.Web.Framework.Mvc.ModelBinding;

namespace Albelio.Plugin.Widgets.Video.Models
{
    public record ConfigurationModel : BaseAlbelioModel
    {
        public int ActiveStoreScopeConfiguration { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.Video.PurchaseCode")]
        public string PurchaseCode { get; set; }
        public bool PurchaseCode_OverrideForStore { get; set; }

        public bool VideosJson_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.Video.MaxUploadSizeMB")]
        public int MaxUploadSizeMB { get; set; }
        public bool MaxUploadSizeMB_OverrideForStore { get; set; }

        // License status
        public bool LicenseIsValid { get; set; }
        public string LicenseError { get; set; }
        /// <summary>
        /// Nullable, so an unknown expiry stays null instead of becoming a default DateTime.
        /// </summary>
        public DateTime? LicenseExpiresUtc { get; set; }

        public string CurrentStoreUrl { get; set; }

        // Add Video form fields
        public string NewVideoUrl { get; set; }
        public string NewTitle { get; set; }
        /// <summary>
        /// Starts empty rather than null, so an unselected zone still yields a non-null string.
        /// </summary>
        public string NewWidgetZone { get; set; } = string.Empty;
        public bool NewFullScreen { get; set; }
        /// <summary>
        /// The add form opens at 700 high by 1200 wide unless binding or code replaces these
        /// values.
        /// </summary>
        public int NewHeight { get; set; } = 700;
        public int NewWidth { get; set; } = 1200;
        public bool NewAutoplay { get; set; }
        public bool NewMuted { get; set; }
        public bool NewLoop { get; set; }
        public int NewMarginTop { get; set; }
        public int NewMarginRight { get; set; }
        public int NewMarginBottom { get; set; }
        public int NewMarginLeft { get; set; }

        // Existing videos list
        public IList<VideoItem> Videos { get; set; } = new List<VideoItem>();

        /// <summary>
        /// Both lists start empty instead of null, so callers can enumerate or add without a null
        /// check.
        /// </summary>
        public IList<SelectListItem> AvailableWidgetZones { get; set; } = new List<SelectListItem>();}
}
