/*
 * Declares the factory method that yields the activities-history item models for display.
 */
using System.Collections.Generic;
using Albelio.Web.Models.ActivitiesHistory;

namespace Albelio.Web.Factories
{
    public partial interface IActivitiesHistoryModelFactory
    {
        /// <summary>
        /// Takes no arguments and returns every item model at once.
        /// </summary>
        IList<ActivitiesHistoryItemModel> GetAllActivitiesHistoryItemListModel();
    }
}
