/*
 * Keeps one active medical assistant per online nutritionist id, using soft deletion (IsDeleted
 * plus DeletedOnUtc) instead of removing rows. Update works as an upsert. Complete data with an
 * unchanged email edits the stored row in place. A changed email soft-deletes the stored row and
 * inserts the incoming one. Any blank required field soft-deletes the current assistant.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.MedicalAssistants;
using Albelio.Services.Events;
using System;
using System.Linq;

namespace Albelio.Services.MedicalAssistants
{
    public class MedicalAssistantService : IMedicalAssistantService
    {
        private readonly IRepository<MedicalAssistant> _medicalAssistantRepository;
        private readonly IEventPublisher _eventPublisher;

        public MedicalAssistantService(IRepository<MedicalAssistant> medicalAssistantRepository, IEventPublisher eventPublisher)
        {
            _medicalAssistantRepository = medicalAssistantRepository;
            _eventPublisher = eventPublisher;
        }

        public void InsertMedicalAssistant(MedicalAssistant medicalAssistant) {
            if (medicalAssistant == null)
                throw new ArgumentNullException("MedicalAssistant");

            // Insert resets the deletion state, so an object passed in after being marked deleted
            // becomes active again.
            medicalAssistant.CreatedOnUtc = DateTime.Now;
            medicalAssistant.DeletedOnUtc = null;
            medicalAssistant.IsDeleted = false;

            _medicalAssistantRepository.Insert(medicalAssistant);
            _eventPublisher.EntityInserted(medicalAssistant);
        }

        /// <summary>
        /// The key is the nutritionist id, not the assistant's own id. Nothing happens when no
        /// active assistant exists for it, including for id 0.
        /// </summary>
        public void DeleteMedicalAssistant(int onlineNutritionistId) {
            MedicalAssistant medicalAssistant = GetMedicalAssistantByOnlineNutritionistId(onlineNutritionistId);
            if (medicalAssistant != null) {
                medicalAssistant.IsDeleted = true;
                medicalAssistant.DeletedOnUtc = DateTime.Now;

                _medicalAssistantRepository.Update(medicalAssistant);
                _eventPublisher.EntityUpdated(medicalAssistant);
            }
        }

        public void UpdateMedicalAssistant(MedicalAssistant medicalAssistant) {
            if (medicalAssistant == null)
                throw new ArgumentNullException("MedicalAssistant");

            // All four fields must be non-blank. Otherwise the else branch treats the update as
            // clearing the assistant.
            if (!String.IsNullOrWhiteSpace(medicalAssistant.FirstName) && !String.IsNullOrWhiteSpace(medicalAssistant.LastName) && !String.IsNullOrWhiteSpace(medicalAssistant.Email) && !String.IsNullOrWhiteSpace(medicalAssistant.Phone)) {
                MedicalAssistant medicalAssistantDb = GetMedicalAssistantByOnlineNutritionistId(medicalAssistant.OnlineNutritionistId);
                if (medicalAssistantDb != null) {
                    if (medicalAssistantDb.Email.Equals(medicalAssistant.Email)) {
                        medicalAssistantDb.LastName = medicalAssistant.LastName;
                        medicalAssistantDb.FirstName = medicalAssistant.FirstName;
                        medicalAssistantDb.Phone = medicalAssistant.Phone;

                        _medicalAssistantRepository.Update(medicalAssistantDb);
                    }
                    else
                    {
                        // Delete must run before insert. Otherwise two active rows would share the
                        // nutritionist id, and the SingleOrDefault lookup would then throw.
                        DeleteMedicalAssistant(medicalAssistant.OnlineNutritionistId);
                        InsertMedicalAssistant(medicalAssistant);
                    }
                }
                else
                {
                    InsertMedicalAssistant(medicalAssistant);
                }
            }
            else
            {
                DeleteMedicalAssistant(medicalAssistant.OnlineNutritionistId);
            }
            // This update event is raised for the incoming object on every path, in addition to
            // any events raised by the insert or delete calls.
            _eventPublisher.EntityUpdated(medicalAssistant);
        }

        public MedicalAssistant GetMedicalAssistantByOnlineNutritionistId(int onlineNutritionistId) {
            if (onlineNutritionistId == 0)
                return null;

            // SingleOrDefault throws InvalidOperationException if more than one active row has
            // this nutritionist id.
            return _medicalAssistantRepository.Table.SingleOrDefault(x => x.OnlineNutritionistId == onlineNutritionistId && !x.IsDeleted);
        }
    }
}
