/*
 * Declares one factory method that returns a list of strategy item models.
 */
using System.Collections.Generic;
using Albelio.Web.Models.Strategy;

namespace Albelio.Web.Factories
{
    public partial interface IStrategyModelFactory 
    {
        IList<StrategyItemModel> GetAllStrategyItemListModel();
    }
}
