/*
 * Carries a whole application through the admin edit view: identity, personal and address data,
 * contacts, pictures, consultation pricing, communication preferences, professional declarations
 * and complaint answers. Id fields such as EmailTypeId and PhoneTypeId sit beside SelectListItem
 * lists that hold the choices to render. NutritionTopics holds topic rows, each with its own
 * IsSelected flag. The constructor sets all nine collection properties to empty lists, so a new
 * model can be rendered or bound before any options are loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class DoctorApplicationModel : BaseAlbelioEntityModel
    {
        public DoctorApplicationModel()
        {
            EmailTypes = new List<SelectListItem>();
            PhoneTypes = new List<SelectListItem>();
            AvailableConsultations = new List<SelectListItem>();
            ConsultationIds = new List<int>();
            NutritionTopicIds = new List<int>();
            NutritionTopics = new List<DoctorApplicationNutritionTopicModel>();
            AvailableCountries = new List<SelectListItem>();
            AvailableGenderTypes = new List<SelectListItem>();
            OnlineNutritionistTopic = new List<SelectListItem>();
        }

        // Identificare
        public string CustomerEmail { get; set; }

        // Informatii personale
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PreviouslyLastName { get; set; }
        public bool IsCompleted { get; set; }
        /// <summary>
        /// The DateNullable hint only chooses the editor template. The property is a non-nullable
        /// DateTime, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        [UIHint("DateNullable")]
        public DateTime Birthday { get; set; }
        public string Gender { get; set; }

        // Adress
        public string PostCode{get;set;}
        public string Address1{get;set;}
        public string City{ get;set;}
        public string Address2{get;set;}
        /// <summary>
        /// Nullable, so a missing coordinate stays null instead of becoming 0, which is a real
        /// point on the map.
        /// </summary>
        [UIHint("DecimalNullable")]
        public decimal? Latitude{get ;set;}
        [UIHint("DecimalNullable")]
        public decimal? Longitude{get;set;}


        // Contacts
        public string Email { get; set; }
        public int EmailTypeId { get; set; }
        public string Phone { get; set; }
        public int PhoneTypeId { get; set; }

        public string OtherProfessional { get; set; }

        public List<int> ConsultationIds { get; set; }

        public List<int> NutritionTopicIds { get; set; }

        public List<SelectListItem> EmailTypes { get; set; }

        public List<SelectListItem> PhoneTypes { get; set; }

		public List<SelectListItem> AvailableConsultations { get; set; }

        public List<SelectListItem> AvailableCountries { get; set; }

        public List<SelectListItem> AvailableGenderTypes { get; set; }

        public IList<SelectListItem> OnlineNutritionistTopic { get; set; }

        /// <summary>
        /// Declared as a virtual ICollection but backed by the List made in the constructor. Each
        /// row carries its own ParentId and DisplayOrder, so ordering and nesting are left to the
        /// code that renders it.
        /// </summary>
        public virtual ICollection<DoctorApplicationNutritionTopicModel> NutritionTopics { get; set; }

        /// <summary>
        /// Holds a picture id, not image data. When no picture was set it keeps the int default of
        /// 0.
        /// </summary>
        [UIHint("Picture")]
        public int ProfilePictureId { get; set; }

        [UIHint("Picture")]
        public int SignaturePictureId { get; set; }


        // Consultation Prices
        public decimal OneOffConsultationPrice { get; set; }
        public int OneOffConsultationDuration { get; set; }
        public int OneOffConsultationExtraDuration { get; set; }
        public decimal OneOffConsultationExtraWillCost { get; set; }

        // CommunicationPreferences
        public bool InformeByEmail { get; set; }
        public bool InformedByPost { get; set; }
        public bool InformedByElectronic { get; set; }
        public bool InformedByPhone { get; set; }
        public bool ReceiveEmails { get; set; }
        public bool ReceiveNewsLetter { get; set; }
        public bool ReceiveSpecialOFfers { get; set; }


        // Professional
        public string ProfessionalTitle { get; set; }
        public string ProfessionalProfile { get; set; }
        public int YearsOfExperience { get; set; }
        public bool AgreeCivilLiability { get; set; }
        public bool AgreeCanReject { get; set; }
        public bool AgreeCRB { get; set; }        

        //Complaints
        public bool HasComplaints { get; set; }
        public bool HasConcern { get; set; }
        public bool WasInvestigatedDisciplinary { get; set; }
        public bool WasSuspended { get; set; }
        public bool WasInvestigatedByRegistration { get; set; }
        public bool HasRestrictions { get; set; }
        public bool HasIncidents { get; set; }
        public bool WasConvicted { get; set; }
        public bool HasIndemnity { get; set; }
        public bool WasBankrupt { get; set; }
        public string ApplicationCircumstances { get; set; }
        public DateTime? CreatedOnUTC { get; set; }
        public DateTime? UpdatedOnUTC { get; set; }

        public bool CanCreateDoctorProfile { get; set; }

        public int CustomerId { get; set; }

        public string CustomerFullName { get; set; }
    }

    public partial class DoctorApplicationNutritionTopicModel
    {
        /// <summary>
        /// ParentId is nullable, so a row can exist with no parent. IsSelected records whether the
        /// application picked this topic.
        /// </summary>
        public int Id { get; set; }
		public string Name { get; set; }
		public int DisplayOrder { get; set; }
		public int? ParentId { get; set; }
		public bool IsSelected { get; set; }
    }
}
