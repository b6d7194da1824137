/*
 * Manages frequently asked questions through a repository and publishes an entity event after each
 * insert, update and delete. The paged list is ordered newest first by creation time. A lookup
 * with id 0 returns null without querying the repository. The write methods throw
 * ArgumentNullException on null before touching the repository.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.FrequentlyAskedQuestions;
using Albelio.Services.Events;

namespace Albelio.Services.FrequentlyAskedQuestions
{
    /// <summary>
    /// Frequently asked question service
    /// </summary>
    public partial class FrequentlyAskedQuestionService : IFrequentlyAskedQuestionService
    {
        private readonly IRepository<FrequentlyAskedQuestion> _frequentlyAskedQuestionRepository;
        private readonly IEventPublisher _eventPublisher;

        public FrequentlyAskedQuestionService(IRepository<FrequentlyAskedQuestion> frequentlyAskedQuestionRepository, IEventPublisher eventPublisher)
        {
            _frequentlyAskedQuestionRepository = frequentlyAskedQuestionRepository;
            _eventPublisher = eventPublisher;
        }

        public virtual IPagedList<FrequentlyAskedQuestion> GetAllFrequentlyAskedQuestions(int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Newest first by CreatedOnUtc; the default page size of int.MaxValue puts all
            // questions in one page.
            var query = _frequentlyAskedQuestionRepository.Table.OrderByDescending(f => f.CreatedOnUtc);
            return new PagedList<FrequentlyAskedQuestion>(query, pageIndex, pageSize);
        }

        public virtual FrequentlyAskedQuestion GetFrequentlyAskedQuestionById(int id)
        {
            // Id 0 returns null at once, with no repository call.
            if (id == 0)
                return null;

            return _frequentlyAskedQuestionRepository.GetById(id);
        }

        public virtual void InsertFrequentlyAskedQuestion(FrequentlyAskedQuestion faq)
        {
            if (faq == null)
                throw new ArgumentNullException("faq");

            _frequentlyAskedQuestionRepository.Insert(faq);
            // The event is published only after Insert returns, so an exception from the
            // repository means no event is sent.
            _eventPublisher.EntityInserted(faq);
        }

        public virtual void UpdateFrequentlyAskedQuestion(FrequentlyAskedQuestion faq)
        {
            if (faq == null)
                throw new ArgumentNullException("faq");

            _frequentlyAskedQuestionRepository.Update(faq);
            // As with insert, the update event follows a completed repository update.
            _eventPublisher.EntityUpdated(faq);
        }

        public virtual void DeleteFrequentlyaskedquestionItem(FrequentlyAskedQuestion faq)
        {
            if (faq == null)
                throw new ArgumentNullException("faq");

            _frequentlyAskedQuestionRepository.Delete(faq);
            // Deletion publishes its event only after the repository delete returns without an
            // exception.
            _eventPublisher.EntityDeleted(faq);
        }
    }
}
