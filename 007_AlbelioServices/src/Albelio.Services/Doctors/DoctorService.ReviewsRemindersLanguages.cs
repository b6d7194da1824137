/*
 * Filters, reads and updates customer reviews, follow-up reminders and the language list, and
 * checks whether booking slots can fit a service. Queries start from a repository Table and add
 * optional Where filters, so the filtering runs in the database until a terminal call such as
 * ToList or FirstOrDefault. Reminder insert, update and delete call the repository first and then
 * publish the matching entity event. Language lists are loaded into memory before sorting, because
 * the sort key is a localized name computed in .NET.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Doctor;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Events;
using Albelio.Services.Localization;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Doctors;

namespace Albelio.Services.Doctors
{
    /// <summary>
    /// Doctor service
    /// </summary>
    public partial class DoctorService : IDoctorService
    {

        #region Customer reviews

        /// <summary>
        /// Each filter applies only when its argument is set: non-empty text, a non-null date or a
        /// positive id. For approved and deleted, 1 and 2 pick one state, and 0 or any other value
        /// leaves the query unfiltered. Filters combine with AND.
        /// </summary>
        public virtual IPagedList<CustomerReview> CustomerReview(
            string customerReviewContent = "",
            DateTime? customerReviewDateCreated = null,
            DateTime? customerReviewDateEnd = null,
            int approved = 0,
            int complain = 0,
            string doctorFirstName = null,
            string doctorLastName = null,
            string customerFirstName = null,
            string customerLastName = null,
            int type = 0,
            int deleted = 0,
            int consultationId = 0,
            int pageIndex = 0,
            int pageSize = int.MaxValue)
        {
            var query = _customerReviewRepository.Table;
        
            if (!string.IsNullOrEmpty(customerReviewContent))
            {
                // Substring match on the review text, evaluated by the database.
                query = query.Where(c => c.Content.Contains(customerReviewContent));
            }

            if (customerReviewDateCreated != null)
            {
                // Both date bounds are inclusive, so a review created exactly at either bound is
                // kept.
                query = query.Where(c => customerReviewDateCreated.Value <= c.DateCreated);
            }

            if (customerReviewDateEnd != null)
            {
                query = query.Where(c => customerReviewDateEnd.Value >= c.DateCreated);
            }

            if (consultationId > 0)
            {
                query = query.Where(c => c.ConsultationId == consultationId);
            }

            if (approved != 0)
            {
                if (approved == 1)
                {
                    // approved 1 keeps approved reviews and 2 keeps unapproved ones.
                    query = query.Where(c => c.IsApproved == true);
                }
                else if (approved == 2)
                {
                    query = query.Where(c => c.IsApproved == false);
                }
            }

            if (!string.IsNullOrWhiteSpace(customerFirstName))
            {
                // The stored customer name is lower-cased before matching, but the search term is
                // used as given, so only a lower-case term can match here.
                query = query.Where(c => c.Customer.FirstName.ToLower().Contains(customerFirstName));
            }

            if (!string.IsNullOrWhiteSpace(customerLastName))
            {
                query = query.Where(c => c.Customer.LastName.ToLower().Contains(customerLastName));
            }

            if (!string.IsNullOrEmpty(doctorFirstName))
            {
                // Doctor names are reached through the OnlineNutritionist navigation and matched
                // without changing case. These checks use IsNullOrEmpty, so a whitespace-only term
                // still filters.
                query = query.Where(c => c.OnlineNutritionist.FirstName.Contains(doctorFirstName));
            }

            if (!string.IsNullOrEmpty(doctorLastName))
            {
                query = query.Where(c => c.OnlineNutritionist.LastName.Contains(doctorLastName));
            }

            if (deleted == 1)
            {
                // deleted 1 keeps only deleted reviews and 2 keeps only non-deleted ones.
                query = query.Where(c => c.Deleted);
            }
            else if (deleted == 2)
            {
                query = query.Where(c => c.Deleted == false);
            }

            // Newest reviews come first, so page 0 holds the most recent ones.
            query = query.OrderByDescending(c => c.DateCreated);

            // With the default pageSize of int.MaxValue, the first page holds every matching
            // review.
            return new PagedList<CustomerReview>(query, pageIndex, pageSize);
        }

        public CustomerReview GetCustomerReviewForConsultationId(int consultationId)
        {
            // An id of 0 means none, so null is returned without a query.
            if (consultationId == 0)
            {
                return null;
            }

            // The query has no ordering, so if several reviews share the consultation, which one
            // is returned is not fixed.
            return _customerReviewRepository.Table.Where(x => x.ConsultationId == consultationId).FirstOrDefault();
        }

        public CustomerReview GetCustomerReviewForConsultationAndCustomer(int consultationId, int customerId)
        {
            // Either id being 0 short-circuits to null.
            if (consultationId == 0 || customerId == 0)
            {
                return null;
            }

            return _customerReviewRepository.Table.Where(x => x.ConsultationId == consultationId && x.CustomerId == customerId).FirstOrDefault();
        }

        #endregion

        #region Follow up reminders

        /// <summary>
        /// Inserts a follow up reminder
        /// </summary>
        /// <param name="entity">Entity</param>
        public void InsertFollowUpReminder(FollowUpReminder entity)
        {
            // The reminder methods throw before touching the repository, so a null entity never
            // reaches storage or the event publisher.
            if (entity == null)
                throw new ArgumentNullException("FollowUpReminder");

            _followUpReminderRepository.Insert(entity);

            //event notification
            _eventPublisher.EntityInserted(entity);
        }

        /// <summary>
        /// Updates a follow up reminder
        /// </summary>
        /// <param name="entity">Entity</param>
        public void UpdateFollowUpReminder(FollowUpReminder entity)
        {
            if (entity == null)
                throw new ArgumentNullException("FollowUpReminder");

            // Update and Delete follow the same order: repository call first, then the event.
            _followUpReminderRepository.Update(entity);

            //event notification
            _eventPublisher.EntityUpdated(entity);
        }

        /// <summary>
        /// Deletes a follow up reminder
        /// </summary>
        /// <param name="entity">Entity</param>
        public void DeleteFollowUpReminder(FollowUpReminder entity)
        {
            if (entity == null)
                throw new ArgumentNullException("FollowUpReminder");

            _followUpReminderRepository.Delete(entity);

            //event notification
            _eventPublisher.EntityDeleted(entity);
        }

        /// <summary>
        /// Gets a follow up reminder
        /// </summary>
        /// <param name="id">Identifier</param>
        public FollowUpReminder GetFollowUpReminderById(int id)
        {
            // An id of 0 returns null without a lookup.
            if (id == 0)
                return null;

            return _followUpReminderRepository.GetById(id);
        }

        /// <summary>
        /// Gets the follow up reminder for consultation id and nutritionist id
        /// </summary>
        /// <param name="consultationId">consultationId</param>
        /// <param name="nutritionistId">nutritionistId</param>
        /// <param name="notSent">0 - all, 1 - not sent, 2 - sent</param>
        public FollowUpReminder GetFollowUpReminderForConsultationIdAndNutritionistId(int consultationId, int nutritionistId, int notSent = 0)
        {
            // Zero for either id returns null. For notSent, values other than 1 and 2 act like 0
            // and return sent and unsent reminders alike.
            if (consultationId == 0 || nutritionistId == 0)
                return null;


            var query = _followUpReminderRepository.Table.Where(x => x.ConsultationId == consultationId && x.OnlineNutritionistId == nutritionistId);

            if (notSent == 1)
            {
                query = query.Where(x => x.ReminderSent == false);
            }
            else if (notSent == 2)
            {
                query = query.Where(x => x.ReminderSent == true);
            }

            // No ordering is applied, so with several matching reminders the one returned is not
            // fixed.
            return query.FirstOrDefault();
        }

        /// <summary>
        /// Gets the follow up reminders for online nutritionist
        /// </summary>
        /// <param name="nutritionistId">nutritionistId</param>
        public IList<FollowUpReminder> GetFollowUpRemindersForOnlineNutritionist(int nutritionistId)
        {
            // Returns an empty list rather than null, so callers can iterate without a null check.
            if (nutritionistId == 0)
                return new List<FollowUpReminder>();

            // Latest reminder date first.
            return _followUpReminderRepository.Table.Where(x => x.OnlineNutritionistId == nutritionistId).OrderByDescending(x => x.ReminderDateUtc).ToList();
        }

        /// <summary>
        /// Gets the last follow up reminder for customer and nutritionist
        /// </summary>
        /// <param name="customerId">customerId</param>
        /// <param name="nutritionistId">nutritionistId</param>
        public FollowUpReminder GetLastFollowUpReminderForCustomerAndNutritionist(int customerId, int nutritionistId)
        {
            if (customerId == 0 || nutritionistId == 0)
                return null;

            // The customer is matched through the reminder's Consultation. The most recently
            // created reminder wins.
            return _followUpReminderRepository.Table.Where(x => x.Consultation.CustomerId == customerId && x.OnlineNutritionistId == nutritionistId).OrderByDescending(x => x.CreatedOnUtc).FirstOrDefault();
        }


        /// <summary>
        /// Gets follow up reminders for specified date that have not been sent
        /// </summary>
        /// <param name="dateToCheck">date to check</param>
        public IList<FollowUpReminder> GetNotSentFollowUpRemindersForDate(DateTime dateToCheck)
        {
            // DiffDays counts day boundaries crossed, so 0 means the same calendar day at any
            // time. For example, 23:00 and 01:00 the next day give 1 and are excluded. dateToCheck
            // is compared with ReminderDateUtc as given, with no time-zone conversion.
            return _followUpReminderRepository.Table.Where(x => DbFunctions.DiffDays(x.ReminderDateUtc, dateToCheck) == 0 && x.ReminderSent == false).ToList();
        }

        /// <summary>
        /// Gets follow up reminders of a nutritionist for specified date that have not been sent
        /// </summary>
        /// <param name="nutritionistId">nutritionist id</param>
        /// <param name="dateToCheck">date to check</param>
        public IList<FollowUpReminder> GetNotSentFollowUpRemindersForOnlineNutritionistAndDate(int nutritionistId, DateTime dateToCheck)
        {
            if (nutritionistId == 0)
                return new List<FollowUpReminder>();

            // Same same-day and unsent test, restricted to one nutritionist. An id of 0 returns an
            // empty list.
            return _followUpReminderRepository.Table.Where(x => DbFunctions.DiffDays(x.ReminderDateUtc, dateToCheck) == 0 && x.OnlineNutritionistId == nutritionistId && x.ReminderSent == false).ToList();
        }

        /// <summary>
        /// Gets follow up reminders for nutritionist today
        /// </summary>
        /// <param name="nutritionistId">nutritionist id</param>
        public IList<FollowUpReminder> GetFollowUpRemindersForOnlineNutritionistToday(int nutritionistId)
        {
            if (nutritionistId == 0)
                return new List<FollowUpReminder>();

            // Read once into a local so the query gets a single fixed parameter. Unlike the
            // methods above, sent reminders are included.
            var currentDate = DateTime.UtcNow;
            return _followUpReminderRepository.Table.Where(x => DbFunctions.DiffDays(x.ReminderDateUtc, currentDate) == 0 && x.OnlineNutritionistId == nutritionistId).ToList();
        }

        #endregion

        #region Languages

        /// <summary>
        /// Gets all languages
        /// </summary>
        public List<Core.Domain.Doctors.LanguageNomenclator> GetAllLanguages()
        {
            // The whole table is loaded first because GetLocalized runs in .NET and cannot be
            // turned into SQL. Rows sort by DisplayOrder, and ties sort by localized name.
            return _languageNomenclatorRepository.Table
                .ToList()
                .OrderBy(q => q.DisplayOrder)
                .ThenBy(q => q.GetLocalized(x => x.Name))
                .ToList();
        }

        /// <summary>
        /// Gets all languages
        /// </summary>
        public IPagedList<Core.Domain.Doctors.LanguageNomenclator> GetAllLanguagesSearch(string searchName, string searchCode, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _languageNomenclatorRepository.Table;

            if (!string.IsNullOrEmpty(searchName))
            {
                // Name and code filters run in the database before loading, so only matching rows
                // come into memory.
                query = query.Where(c => c.Name.Contains(searchName));
            }

            if (!string.IsNullOrEmpty(searchCode))
            {
                query = query.Where(c => c.Code.Contains(searchCode));
            }

            // Sorting happens in memory for the same localization reason. Paging then works over
            // this in-memory list, not over the query.
            var result = query.ToList()
                .OrderBy(x => x.DisplayOrder)
                .ThenBy(x => x.GetLocalized(y => y.Name))
                .ToList();

            return new PagedList<Core.Domain.Doctors.LanguageNomenclator>(result, pageIndex, pageSize);
        }

        /// <summary>
        /// Gets a language
        /// </summary>
        public Core.Domain.Doctors.LanguageNomenclator GetLanguageById(int langId)
        {
            // An id of 0 returns null without a lookup.
            if (langId == 0)
                return null;

            return _languageNomenclatorRepository.GetById(langId);
        }

        public Core.Domain.Doctors.LanguageNomenclator GetLanguageByCode(string code)
        {
            // A null or empty code returns null. Otherwise the first language whose Code equals
            // the argument is returned, or null if there is none.
            if (string.IsNullOrEmpty(code))
                return null;

            return _languageNomenclatorRepository
                .Table
                .FirstOrDefault(x => x.Code.Equals(code));
        }

        /// <summary>
        /// Delete a language
        /// </summary>
        public void DeleteLanguageNomenclator(Core.Domain.Doctors.LanguageNomenclator language)
        {
            // Language writes throw on null and publish no entity events, unlike the reminder
            // methods.
            if (language == null)
                throw new ArgumentNullException("language");

            _languageNomenclatorRepository.Delete(language);
        }

        /// <summary>
        /// Inserts a language
        /// </summary>
        public void InsertLanguageNomenclator(Core.Domain.Doctors.LanguageNomenclator language)
        {
            if (language == null)
                throw new ArgumentNullException("language");

            _languageNomenclatorRepository.Insert(language);
        }

        /// <summary>
        /// Updates the language
        /// </summary>
        public void UpdateLanguageNomenclator(Core.Domain.Doctors.LanguageNomenclator language)
        {
            if (language == null)
                throw new ArgumentNullException("language");

            _languageNomenclatorRepository.Update(language);
        }

        #endregion

        #region Treatment Course

        public bool TrueIfAnyConsultationsByTreatmentCourseId(int treatmentCourseId)
        {
            // Returns true as soon as one consultation has the given id in
            // ChosenDoctorConsultationTypeId.
            return _consultationRepository.Table.Any(x => x.ChosenDoctorConsultationTypeId == treatmentCourseId);
        }

        /// <summary>
        /// Checks if a service can be provided in the specified duration -> checks the next available slots
        /// </summary>
        /// <param name="startIntervalIndex">index of the start interval</param>
        /// <param name="duration">duration of the service</param>
        /// <param name="allAvailableIntervals">all available intervals</param>
        /// <param name="shortestServiceDuration">shortest service duration available</param>
        private bool CheckTimeSlotCoversServiceDuration(int startIntervalIndex, int duration, 
            List<DoctorScheduledAppointmentInterval> allAvailableIntervals, int shortestServiceDuration)
        {
            // Starts from the slot at startIntervalIndex and adds the following list entries while
            // the total is below either duration or shortestServiceDuration. A following slot is
            // added only if it is on the same date, starts exactly when the previous one ends, and
            // has the same location. Contiguous slots must therefore be adjacent in the list, and
            // startIntervalIndex must be a valid index.
            var sum = allAvailableIntervals[startIntervalIndex].SlotDuration;
            var currentIndex = startIntervalIndex;
            var counter = currentIndex + 1;
            // The loop stops at the first entry that breaks the chain or at the end of the list.
            // Example: three joined 30-minute slots with duration 60 give 30, then 60, and stop
            // with two slots.
            while ((sum < duration || sum < shortestServiceDuration) && counter < allAvailableIntervals.Count && allAvailableIntervals[counter].ForDate == allAvailableIntervals[currentIndex].ForDate && allAvailableIntervals[counter].StartHour == allAvailableIntervals[currentIndex].EndHour && allAvailableIntervals[counter].LocationId == allAvailableIntervals[currentIndex].LocationId)
            {
                sum = sum + allAvailableIntervals[counter].SlotDuration;
                currentIndex++;
                counter++;
            }

            // Only duration decides the result. shortestServiceDuration can only lengthen the
            // loop. Example: two joined 30-minute slots followed by a gap, with duration 90, reach
            // 60 and return false.
            if (sum >= duration)
                return true;

            return false;
        }

        #endregion
    }
}
