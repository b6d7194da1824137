/*
 * Manages customer work entries through one repository and an event publisher. Each write goes
 * through the repository and then raises the matching entity event. The admin listing filters by
 * language and by a case-insensitive title keyword, sorts by creation date and pages over
 * projected view models. The public listing keeps only rows that are both active and published and
 * orders them by Number. None of the methods keeps state between calls.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.CustomerWork;
using Albelio.Core.Domain.Seo;
using Albelio.Core.Domain.Stores;
using Albelio.Services.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.CustomerWork
{
    public class CustomerWorkService : ICustomerWorkService
    {
        #region Fields


        private readonly IRepository<Core.Domain.CustomerWork.CustomerWork> _customerWorkRepository;
        private readonly IEventPublisher _eventPublisher;
        #endregion

        #region Ctor
        public CustomerWorkService(IRepository<Core.Domain.CustomerWork.CustomerWork> customerWorkRepository,
            IEventPublisher eventPublisher)
        {

            this._customerWorkRepository = customerWorkRepository;
            this._eventPublisher = eventPublisher;

        }
        #endregion

        #region CustomerWork

        /// <summary>
        /// Deletes a customerWork
        /// </summary>
        /// <param name="item">Customer work</param>

        public virtual void DeleteCustomerWork(Core.Domain.CustomerWork.CustomerWork item)
        {
            // A null item throws before any delete or event happens.
            if (item == null)
                throw new ArgumentNullException("item");

            _customerWorkRepository.Delete(item);

            // The deletion event is raised only after the repository delete returns.
            _eventPublisher.EntityDeleted(item);
        }

        public virtual Core.Domain.CustomerWork.CustomerWork GetCustomerWorkById(int id)
        {
            // An id of 0 returns null without querying; any other id goes to the repository.
            if (id == 0)
                return null;

            return _customerWorkRepository.GetById(id);
        }

        public virtual IPagedList<CustomerWorkViewModel> GetAllCustomerWork(string keywork,
            int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _customerWorkRepository.Table;

            // Passing a languageId of 0 or less skips this filter and includes every language.
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);
            // A null, empty or whitespace-only keyword skips the title filter. Otherwise both
            // sides are lowercased, so the keyword "Logo" matches the title "new logo design".
            if (!string.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // Newest CreateDate first. The sort comes before the projection and paging so that
            // each page is a stable slice.
            query = query.OrderByDescending(n => n.CreateDate);

            // The projection happens before paging, so the paged list holds view models rather
            // than entities.
            var model = query.Select(t => new CustomerWorkViewModel
            {
                CreateDate = t.CreateDate,
                Id = t.Id,
                IsActive = t.IsActive,
                LanguageId = t.LanguageId,
                Number = t.Number,
                PictureId = t.PictureId,
                Published = t.Published,
                LinkUrl = t.LinkUrl,
                Title = t.Title,
                Language = t.Language,
            });

            return new PagedList<CustomerWorkViewModel>(model, pageIndex, pageSize);
        }

        public virtual IList<CustomerWorkViewModel> GetAllCustomerWorkPublish(int languageId = 0)
        {
            // A row must be both active and published to appear here.
            var query = _customerWorkRepository.Table.Where(x => x.IsActive && x.Published);
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);

            // Ascending Number, so an entry with Number 1 is listed before one with Number 2.
            query = query.OrderBy(n => n.Number);


            var model = query.Select(t => new CustomerWorkViewModel
            {
                CreateDate = t.CreateDate,
                Id = t.Id,
                IsActive = t.IsActive,
                LanguageId = t.LanguageId,
                Number = t.Number,
                PictureId = t.PictureId,
                Published = t.Published,
                Title = t.Title,
                LinkUrl = t.LinkUrl,
                Language = t.Language,
            });

            // The query runs here and the results are returned as an in-memory list.
            return model.ToList();

        }

        /// <summary>
        /// Inserts a customerWork
        /// </summary>
        /// <param name="model">Customer work</param>

        public virtual void InsertCustomerWork(Core.Domain.CustomerWork.CustomerWork model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            _customerWorkRepository.Insert(model);

            // The insert event is raised only after the repository insert returns.
            _eventPublisher.EntityInserted(model);
        }

        /// <summary>
        /// Updates the customerWork
        /// </summary>
        /// <param name="model">Customer work</param>
        public virtual void UpdateCustomerWork(Core.Domain.CustomerWork.CustomerWork model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            _customerWorkRepository.Update(model);

            _eventPublisher.EntityUpdated(model);
        }

        #endregion

    }
}
