/*
 * Consultation-related data access for the doctor service: counting a customer's upcoming paid
 * appointments, a fixed set of cancelled statuses, and create, update, delete and lookup for
 * cancel reasons, recommendations, notes, uploaded files and customer reviews. Each group works
 * through its own repository. Recommendations, notes and single uploaded files also raise
 * inserted, updated or deleted events after the repository call, while cancel reasons, reviews and
 * the bulk file delete do not. Lookups treat an id of 0 as nothing to find and return null or an
 * empty list without querying. Several note queries first load the consultation through
 * GetConsultationById and return an empty list when it does not exist.
 */
using Albelio.Core;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Common;
using Albelio.Services.Stores;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Services.Events;

namespace Albelio.Services.Doctors
{
    public partial class DoctorService: IDoctorService
    {
        #region Methods
        public int GetAppointmentsCount(int customerId)
        {
            // Today's date is taken once, at midnight, so any appointment dated today still counts
            // whatever its time.
            var today = DateTime.Today;
            // Counts a consultation when the customer either owns it or is a participant, it is
            // paid, not deleted and Scheduled, and it has an appointment with at least one
            // interval dated today or later. All filtering is done by the Where clause, and the
            // database returns only the count.
            return _consultationRepository.Table.Include(x => x.DoctorAppointment).Include(x=>x.ConsultationParticipants).Where(
                x=>(x.CustomerId == customerId || x.ConsultationParticipants.Any(cp => cp.CustomerId == customerId)) && x.IsPaidByCustomer && !x.Deleted
                && x.ConsultationStatus == (int)ConsultationStatus.Scheduled && x.DoctorAppointment != null && x.DoctorAppointment.AppointmentIntervals.Any() && x.DoctorAppointment.AppointmentDate >= today)
            .Count();
        }

        public List<int> GetCancelledConsultationStatuses()
        {
            // A new list is built on every call, so a caller may change it without affecting
            // anyone else; it holds seven status codes as ints, ready to compare with the int
            // ConsultationStatus column.
            return new List<int>
            {
                (int)ConsultationStatus.CompleteWithCancelledPayments,
                (int)ConsultationStatus.PadesCancelledAppointment,
                (int)ConsultationStatus.PadesScheduledPaymentsWaiting,
                (int)ConsultationStatus.CancelledDueMissingArrangements,
                (int)ConsultationStatus.CancelledByCustomerWithRefund,
                (int)ConsultationStatus.CancelledByCustomerWithOutRefund,
                (int)ConsultationStatus.CancelledByLanroliaWithOutRefund
            };
        }
        #region Consultation Cancel Reason


        /// <summary>
        /// Inserts a Consultation Cancel Reason
        /// </summary>
        /// <param name="entity">Consultation Cancel Reason</param>
        public virtual void InsertConsultationCancelReason(ConsultationCancelReason entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(ConsultationCancelReason));

            // Unlike recommendations, notes and files, no entity event is published for cancel
            // reasons.
            _consultationCancelReasonRepository.Insert(entity);
        }

        /// <summary>
        /// Updates the Consultation Cancel Reason entity
        /// </summary>
        /// <param name="entity">Consultation Cancel Reason</param>
        public virtual void UpdateConsultationCancelReason(ConsultationCancelReason entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(ConsultationCancelReason));

            _consultationCancelReasonRepository.Update(entity);
        }

        /// <summary>
        /// Deletes a Consultation Cancel Reason
        /// </summary>
        /// <param name="entity">Consultation Cancel Reason</param>
        public virtual void DeleteConsultationCancelReason(ConsultationCancelReason entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(ConsultationCancelReason));

            _consultationCancelReasonRepository.Delete(entity);
        }

        /// <summary>
        /// Gets a Consultation Cancel Reason
        /// </summary>
        /// <param name="id">Consultation Cancel Reason identifier</param>
        /// <returns>Consultation Cancel Reason</returns>
        public virtual ConsultationCancelReason GetConsultationCancelReasonById(int id)
        {
            // Only 0 short-circuits to null; any other value, negative ids included, goes to the
            // repository.
            if (id == 0)
                return null;

            return _consultationCancelReasonRepository.GetById(id);
        }

        /// <summary>
        /// Gets consultation cancel reasons
        /// </summary>
        /// <param name="consultationId">The consultation identifier</param>
        /// <returns>consultation cancel reasons</returns>
        public virtual IList<ConsultationCancelReason> GetConsultationCancelReasonsByConsultationId(int consultationId)
        {
            if (consultationId == 0)
                return new List<ConsultationCancelReason>();

            // Newest reasons come first, ordered by CreatedOnUtc descending.
            return _consultationCancelReasonRepository.Table.Where(x => x.ConsultationId == consultationId).OrderByDescending(x=> x.CreatedOnUtc).ToList();
        }

        #endregion
        #region Consultation Recommendations

        public void InsertConsultationRecommendation(ConsultationRecommendation recomm)
        {
            if (recomm == null)
                throw new ArgumentNullException(nameof(recomm));
            _consultationRecommendationRepository.Insert(recomm);

            // The event is published only after Insert returns, so a failing insert raises no
            // event.
            _eventPublisher.EntityInserted(recomm);
        }

        public void UpdateConsultationRecommendation(ConsultationRecommendation recomm)
        {
            if (recomm == null)
                throw new ArgumentNullException(nameof(recomm));

            _consultationRecommendationRepository.Update(recomm);

            // Same pattern as insert: repository first, then the updated event.
            _eventPublisher.EntityUpdated(recomm);
        }

        public void DeleteConsultationRecommendation(ConsultationRecommendation recomm)
        {
            if (recomm == null)
                throw new ArgumentNullException(nameof(recomm));

            _consultationRecommendationRepository.Delete(recomm);

            // The deleted event still receives the entity object after it has been removed from
            // the repository.
            _eventPublisher.EntityDeleted(recomm);
        }

        public ConsultationRecommendation GetConsultationRecommendationById(int id)
        {
            if (id == 0)
                return null;

            return _consultationRecommendationRepository.GetById(id);
        }

        public IList<ConsultationRecommendation> GetConsultationRecommendationsByIds(int[] consultationIds)
        {
            // A null or empty id array returns an empty list without querying.
            if (consultationIds==null || consultationIds.Length==0)
                return new List<ConsultationRecommendation>();

            // The id filter becomes an IN query in the database, but ToList loads the rows first,
            // so the ascending sort by CreatedOnUtc happens in memory.
            return _consultationRecommendationRepository.Table.Where(c => consultationIds.Contains(c.ConsultationId)).ToList().OrderBy(x => x.CreatedOnUtc).ToList();
        }

        #endregion
        #region Consultation notes

        public void InsertConsultationNote(ConsultationNote note)
        {
            if (note == null)
                throw new ArgumentNullException(nameof(note));

            _consultationNoteRepository.Insert(note);

            _eventPublisher.EntityInserted(note);
        }

        public void UpdateConsultationNote(ConsultationNote note)
        {
            if (note == null)
                throw new ArgumentNullException(nameof(note));

            _consultationNoteRepository.Update(note);

            _eventPublisher.EntityUpdated(note);
        }

        public void DeleteConsultationNote(ConsultationNote note)
        {
            if (note == null)
                throw new ArgumentNullException(nameof(note));

            _consultationNoteRepository.Delete(note);

            _eventPublisher.EntityDeleted(note);
        }

        public ConsultationNote GetConsultationNoteById(int id)
        {
            if (id == 0)
                return null;

            return _consultationNoteRepository.GetById(id);
        }

        /// <summary>
        /// The consultation is loaded so that its own nutritionist can be compared in the filter
        /// below.
        /// </summary>
        public IList<ConsultationNote> GetConsultationNotesByConsultationIdAndOnlineNutritionistId(int consultationId, int onlineNutritionistId = 0)
        {
            if (consultationId == 0)
                return new List<ConsultationNote>();

            var consultation = GetConsultationById(consultationId);
            if (consultation == null)
                return new List<ConsultationNote>();

            List<ConsultationNote> consultationNotes = new List<ConsultationNote>();
            // With a nutritionist id, the result holds that nutritionist's notes plus notes with
            // no nutritionist, but the latter only when the consultation itself belongs to that
            // nutritionist. For example, on a consultation owned by nutritionist 5, asking for 5
            // gives notes by 5 and unassigned notes, while asking for 7 gives only notes by 7.
            if (onlineNutritionistId != 0)
            {
                consultationNotes = _consultationNoteRepository.Table.Where(x => x.ConsultationId == consultationId && x.IsDeleted == false &&
                    (x.OnlineNutritionistId == onlineNutritionistId || (consultation.OnlineNutritionistId == onlineNutritionistId && x.OnlineNutritionistId == null))
                    ).ToList();
            }
            else
            {
                // An id of 0 means no filter by author, so every non-deleted note of the
                // consultation is returned.
                consultationNotes = _consultationNoteRepository.Table.Where(x => x.ConsultationId == consultationId && x.IsDeleted == false).ToList();
            }

            return consultationNotes;
        }

        public IList<ConsultationNote> GetConsultationNotesByConsultationIdAndOnlineNutritionistsIds(int consultationId, List<int> onlineNutritionistsIds)
        {
            // A null id list returns an empty list, and an empty list matches no rows.
            if (consultationId == 0 || onlineNutritionistsIds == null)
                return new List<ConsultationNote>();

            var consultation = GetConsultationById(consultationId);
            if (consultation == null)
                return new List<ConsultationNote>();

            // Notes without a nutritionist have a null column, which matches no id in the list, so
            // they are left out. Results come back in no set order.
            return _consultationNoteRepository.Table.Where(x => x.ConsultationId == consultationId && x.IsDeleted == false && onlineNutritionistsIds.Contains(x.OnlineNutritionistId.Value)).ToList();
        }

        public IList<ConsultationNote> FilterConsultationNotes(int consultationId, string keyWord)
        {
            if (consultationId == 0)
                return new List<ConsultationNote>();
            var consultation = GetConsultationById(consultationId);
            if (consultation == null)
                return new List<ConsultationNote>();

            var query = _consultationNoteRepository.Table.Where(x => x.ConsultationId == consultationId && x.IsDeleted == false);
            // A null or empty keyword returns every non-deleted note of the consultation; a
            // keyword matches when it occurs in either the body or the title.
            if (!string.IsNullOrEmpty(keyWord))
            {
                query = query.Where(x => x.Body.Contains(keyWord) || x.Title.Contains(keyWord));
            }
            return query.ToList();
        }
        #endregion
        #region Consultation Uploaded Files

        public void InsertConsultationFile(ConsultationUploadedFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            _consultationUploadedFileRepository.Insert(file);
            // Single-file changes raise events, in contrast to DeleteConsultationFiles below.
            _eventPublisher.EntityInserted(file);
        }

        public void UpdateConsultationFile(ConsultationUploadedFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            _consultationUploadedFileRepository.Update(file);
            _eventPublisher.EntityUpdated(file);
        }

        public void DeleteConsultationFile(ConsultationUploadedFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            _consultationUploadedFileRepository.Delete(file);
            _eventPublisher.EntityDeleted(file);
        }

        public void DeleteConsultationFiles(ICollection<ConsultationUploadedFile> consultationUploadedFiles)
        {
            // Null or empty collections are ignored, so callers need not check first.
            if (consultationUploadedFiles == null || !consultationUploadedFiles.Any())
                return;

            // The whole collection goes to the repository in one call, and no deleted event is
            // published for these files.
            _consultationUploadedFileRepository.Delete(consultationUploadedFiles);
        }

        public ConsultationUploadedFile GetConsultationFileById(int id)
        {
            if (id == 0)
                return null;

            return _consultationUploadedFileRepository.GetById(id);
        }

        public ConsultationUploadedFile GetConsultationFileByDownloadId(int downloadId)
        {
            if (downloadId == 0)
                return null;
            // Files without a download id are excluded by the HasValue check; when several files
            // share the id, the first row the database returns is used, or null if none match.
            return _consultationUploadedFileRepository.Table.FirstOrDefault(x => x.DownloadId.HasValue && x.DownloadId.Value == downloadId);

        }

        public IList<ConsultationUploadedFile> GetConsultationFilesByConsultationId(int consultationId, int? uploadedById = null)
        {
            if (consultationId == 0)
                return new List<ConsultationUploadedFile>();

            var query = _consultationUploadedFileRepository.Table.Where(x => x.ConsultationId == consultationId);
            // uploadedById is matched against the file's CustomerId; when it is null, files from
            // every uploader are returned.
            if (uploadedById.HasValue)
                query = query.Where(x => x.CustomerId == uploadedById.Value);

            // Results are sorted by Id ascending to give a stable order.
            return query.OrderBy(x => x.Id).ToList();
        }

        public IList<ConsultationUploadedFile> GetAllConsultationFilesByCustomerId(int customerId, string keyword = null)
        {
            if (customerId == 0)
                return new List<ConsultationUploadedFile>();

            var query = _consultationUploadedFileRepository.Table.Where(x => x.CustomerId == customerId);

            // Both the title and the keyword are lowercased so the match ignores case. A
            // whitespace-only keyword is skipped here, whereas FilterConsultationNotes checks only
            // for null or empty, so there it would still filter.
            if (!string.IsNullOrWhiteSpace(keyword))
                query = query.Where(x=>x.Title.ToLower().Contains(keyword.ToLower()));

            // Oldest files come first.
            return query.OrderBy(x => x.CreatedOnUtc).ToList();
        }

        #endregion
        #region Customer Review
        public virtual void InsertCustomerReview(CustomerReview customerReview)
        {
            if (customerReview == null)
                throw new ArgumentNullException(nameof(customerReview));

            // As with cancel reasons, review changes publish no entity events.
            _customerReviewRepository.Insert(customerReview);
        }

        /// <summary>
        /// Updates the Customer Review entity
        /// </summary>
        /// <param name="customerReview">Customer Review</param>
        public virtual void UpdateCustomerReview(CustomerReview customerReview)
        {
            if (customerReview == null)
                throw new ArgumentNullException(nameof(customerReview));

            _customerReviewRepository.Update(customerReview);
        }

        /// <summary>
        /// Deletes a Customer Review
        /// </summary>
        /// <param name="customerReview">Customer Review</param>
        public virtual void DeleteCustomerReview(CustomerReview customerReview)
        {
            if (customerReview == null)
                throw new ArgumentNullException(nameof(customerReview));

            _customerReviewRepository.Delete(customerReview);
        }

        /// <summary>
        /// Gets a Customer Review
        /// </summary>
        /// <param name="id">Customer Review identifier</param>
        /// <returns>Customer Review</returns>
        public CustomerReview GetCustomerReviewById(int id)
        {
            // Only 0 short-circuits to null; other ids are looked up.
            if (id == 0)
                return null;

            return _customerReviewRepository.GetById(id);
        }

      

        /// <summary>
        /// Gets all Customer Reviews by doctorId
        /// </summary>
        /// <param name="doctorId">Doctor Id</param>
        /// <param name="approved">Review Approved</param>
        /// <returns>Customer Review</returns>
        public virtual IList<CustomerReview> GetReviewsForDoctor(int doctorId, int approved = 0)
        {
            var query = _customerReviewRepository.Table;
            // doctorId is compared with the review's OnlineNutritionistId.
            query = query.Where(c => c.OnlineNutritionistId == doctorId);

            // approved acts as a three-way switch: 0 returns all reviews, 1 only approved ones,
            // and 2 only unapproved ones. Any other value falls through the default case and
            // behaves like 0.
            if (approved != 0)
            {
                switch (approved)
                {
                    case 1:
                        query = query.Where(c => c.IsApproved == true);
                        break;
                    case 2:
                        query = query.Where(c => c.IsApproved == false);
                        break;
                    default:
                        break;
                }
            }
            // Deleted reviews are always excluded, whatever the approval filter.
            query = query.Where(c => c.Deleted == false);
            // Newest reviews come first, ordered by DateCreated descending.
            query = query.OrderByDescending(c => c.DateCreated);
            return query.ToList();
        }
        #endregion
        #endregion
    }
}
