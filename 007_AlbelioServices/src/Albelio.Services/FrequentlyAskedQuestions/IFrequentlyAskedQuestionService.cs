using Albelio.Core;
using Albelio.Core.Domain.FrequentlyAskedQuestions;

namespace Albelio.Services.FrequentlyAskedQuestions
{
    /// <summary>
    /// Frequently asked question service interface
    /// </summary>
    public partial interface IFrequentlyAskedQuestionService
    {
        /// <summary>
        /// Gets the frequently asked questions, newest first
        /// </summary>
        IPagedList<FrequentlyAskedQuestion> GetAllFrequentlyAskedQuestions(int pageIndex = 0, int pageSize = int.MaxValue);

        FrequentlyAskedQuestion GetFrequentlyAskedQuestionById(int id);

        void InsertFrequentlyAskedQuestion(FrequentlyAskedQuestion faq);

        void UpdateFrequentlyAskedQuestion(FrequentlyAskedQuestion faq);

        void DeleteFrequentlyaskedquestionItem(FrequentlyAskedQuestion faq);
    }
}
