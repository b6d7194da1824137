/*
 * Minimal item model carrying only a title, full text and creation time.
 */
using System;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Web.Models.Strategy
{
    public partial class StrategyItemModel : BaseAlbelioEntityModel
    {
        public string Title { get; set; }

        public string Full { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
