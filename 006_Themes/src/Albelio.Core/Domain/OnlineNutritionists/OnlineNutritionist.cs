/*
 * Describes a specialist: the customer account it belongs to, name, title, company, coordinates,
 * pricing and visibility flags. It reaches its session types, topics, locations, spoken languages
 * and past one-off consultation durations through mapping collections. Each collection is created
 * empty on first read.
 */
using System;
using System.Collections.Generic;
using Albelio.Core.Domain.Companies;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Seo;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a specialist
    /// </summary>
    public partial class OnlineNutritionist : BaseEntity, ILocalizedEntity, ISlugSupported
    {
        /// <summary>
        /// CustomerId is non-nullable, so every specialist is tied to exactly one customer account.
        /// </summary>
        public int CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// FullName is computed on each read and is not stored. Interpolation turns a null part
        /// into an empty string, so FirstName "Ann" with a null LastName gives "Ann " with a
        /// trailing space.
        /// </summary>
        public string FullName => $"{FirstName} {LastName}";

        public int? ProfessionalTitleId { get; set; }

        public virtual ProfessionalTitle ProfessionalTitle { get; set; }

        public int Experience { get; set; }

        public string SmallDescription { get; set; }

        public string About { get; set; }

        public string FriendlySystemName { get; set; }

        public int? CompanyId { get; set; }

        public virtual Company Company { get; set; }

        /// <summary>
        /// Latitude and Longitude are separate nullable decimals. One can be set while the other is
        /// null.
        /// </summary>
        public decimal? Latitude { get; set; }

        public decimal? Longitude { get; set; }

        public string VideoLink { get; set; }

        public int? PictureId { get; set; }

        public int? SignaturePictureId { get; set; }

        /// <summary>
        /// IsHidden and Active are independent flags, and nothing here ties them together.
        /// </summary>
        public bool IsHidden { get; set; }

        public bool Active { get; set; }

        public int? AvailabilitiesExternalId { get; set; }

        /// <summary>
        /// OneOffConsultationDuration is the current value and may be null. Earlier values are kept
        /// in OnlineNutritionistOneOffConsultationDurationHistory.
        /// </summary>
        public int? OneOffConsultationDuration { get; set; }

        /// <summary>
        /// StartingFrom and FixedRate are non-nullable decimals, so an unset price reads as 0, not
        /// as missing.
        /// </summary>
        public decimal StartingFrom { get; set; }

        public decimal FixedRate { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        /// <summary>
        /// The same lazy pattern is used for all five collections. Reading a property whose backing
        /// field is null stores a new empty List and returns it, so the property never yields null.
        /// </summary>
        private ICollection<OnlineNutritionistSessionMapping> _onlineNutritionistSessionMappings;
        public virtual ICollection<OnlineNutritionistSessionMapping> OnlineNutritionistSessionMappings
        {
            get { return _onlineNutritionistSessionMappings ?? (_onlineNutritionistSessionMappings = new List<OnlineNutritionistSessionMapping>()); }
            set { _onlineNutritionistSessionMappings = value; }
        }

        private ICollection<OnlineNutritionistTopicMapping> _onlineNutritionistTopicMappings;
        public virtual ICollection<OnlineNutritionistTopicMapping> OnlineNutritionistTopicMappings
        {
            get { return _onlineNutritionistTopicMappings ?? (_onlineNutritionistTopicMappings = new List<OnlineNutritionistTopicMapping>()); }
            set { _onlineNutritionistTopicMappings = value; }
        }

        /// <summary>
        /// These OnlineNutritionistLocation rows are the same join type that Location exposes as
        /// OnlineNutritionistLocations, seen from the specialist's side.
        /// </summary>
        private ICollection<OnlineNutritionistLocation> _onlineNutritionistLocationMapping;
        public virtual ICollection<OnlineNutritionistLocation> OnlineNutritionistLocationMapping
        {
            get { return _onlineNutritionistLocationMapping ?? (_onlineNutritionistLocationMapping = new List<OnlineNutritionistLocation>()); }
            set { _onlineNutritionistLocationMapping = value; }
        }

        private ICollection<OnlineNutritionistLanguage> _onlineNutritionistLanguageMapping;
        public virtual ICollection<OnlineNutritionistLanguage> OnlineNutritionistLanguageMapping
        {
            get { return _onlineNutritionistLanguageMapping ?? (_onlineNutritionistLanguageMapping = new List<OnlineNutritionistLanguage>()); }
            set { _onlineNutritionistLanguageMapping = value; }
        }

        /// <summary>
        /// Each history entry holds an OldOneOffConsultationDuration together with its ValidUntil
        /// time, and who changed it and when.
        /// </summary>
        private ICollection<OnlineNutritionistOneOffConsultationDuration> _onlineNutritionistOneOffConsultationDurationHistory;
        public virtual ICollection<OnlineNutritionistOneOffConsultationDuration> OnlineNutritionistOneOffConsultationDurationHistory
        {
            get { return _onlineNutritionistOneOffConsultationDurationHistory ?? (_onlineNutritionistOneOffConsultationDurationHistory = new List<OnlineNutritionistOneOffConsultationDuration>()); }
            set { _onlineNutritionistOneOffConsultationDurationHistory = value; }
        }
    }
}
