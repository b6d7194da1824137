/*
 * Declares the factory method that IntroductionController.List uses for its model.
 */
using System.Collections.Generic;
using Albelio.Web.Models.Introduction;

namespace Albelio.Web.Factories
{
    public partial interface IIntroductionModelFactory
    {
        /// <summary>
        /// Returns every item model, and the List action passes it to the view unpaged.
        /// </summary>
        IList<IntroductionItemModel> GetAllIntroductionItemListModel();
    }
}
