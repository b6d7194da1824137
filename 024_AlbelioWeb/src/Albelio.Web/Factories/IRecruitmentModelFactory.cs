/*
 * Declares two factory methods: a list of recruitment item models, and one such model selected by
 * integer id.
 */
using System.Collections.Generic;
using Albelio.Web.Models.Recruitment;

namespace Albelio.Web.Factories
{
    public partial interface IRecruitmentModelFactory 
    {
        IList<RecruitmentItemModel> GetAllRecruitmentItemListModel();

        RecruitmentItemModel GetRecruitmentPulishById(int id);
    }
}
