/*
 * Edit model for a customer who has no login account. It holds personal details, a country choice,
 * an optional legal supervisor, anonymization state, and permission flags that the view reads.
 * Posted data is checked by CustomerWithoutAccountValidator through the FluentValidation
 * attribute. The constructor creates the nested private-message form, the country list and the
 * supervisor model, so views and binding start with non-null objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using FluentValidation.Attributes;
using Albelio.Admin.Validators.Customers;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Customers
{
    [Validator(typeof(CustomerWithoutAccountValidator))]
    public partial class CustomerWithoutAccountModel : BaseAlbelioEntityModel
    {
        #region Nested classes

        public partial class SendPmModel : BaseAlbelioModel
        {
            #region Properties

            /// <summary>
            /// Subject and body of the private-message form, which the outer model holds in SendPm.
            /// </summary>
            [AlbelioResourceDisplayName("Admin.Customers.Customers.SendPM.Subject")]
            public string Subject { get; set; }

            [AlbelioResourceDisplayName("Admin.Customers.Customers.SendPM.Message")]
            public string Message { get; set; }

            #endregion
        }

        #endregion

        #region Ctor

        public CustomerWithoutAccountModel()
        {
            SendPm = new SendPmModel();
            // The country list starts empty, so the dropdown shows no options until the list is
            // filled.
            AvailableCountries = new List<SelectListItem>();
            // LegalSupervisor is non-null after construction; LegalSupervisor.IsCompleted tells
            // whether all four of its contact fields are set.
            LegalSupervisor = new LegalSupervisorModel();
        }

        #endregion

        #region Properties

        /// <summary>
        /// AllowHtml on FirstName, LastName and PersonalIdentificationNumber lets posted values
        /// with markup through request validation, so these values can contain markup.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Customers.Customers.Fields.FirstName")]
        [AllowHtml]
        public string FirstName { get; set; }
        [AlbelioResourceDisplayName("Admin.Customers.Customers.Fields.LastName")]
        [AllowHtml]
        public string LastName { get; set; }

        //CustomerInfo

        [AlbelioResourceDisplayName("Admin.Customers.Customers.Fields.FullName")]
        public string FullName { get; set; }

        [UIHint("DateNullable")]
        [AlbelioResourceDisplayName("Admin.Customers.Customers.Fields.DateOfBirth")]
        public DateTime? DateOfBirth { get; set; }
        /// <summary>
        /// Null means no country is chosen. Otherwise the id is matched against the Value strings
        /// of the AvailableCountries items.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Customers.Customers.Fields.Country")]
        public int? CountryId { get; set; }
        public IList<SelectListItem> AvailableCountries { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.Customers.Fields.PIN")]
        [AllowHtml]
        public string PersonalIdentificationNumber { get; set; }
        public LegalSupervisorModel LegalSupervisor { get; set; }
        public bool IsRepresentedCustomer { get; set; }
        public int? MinimumAge { get; set; }
        public bool Active { get; set; }

        public bool HasFutureAppointments { get; set; }

        /// <summary>
        /// CreatedOnStr and LastActivityDateStr are preformatted strings for display only; they are
        /// not dates that can be compared.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Customers.Customers.Fields.CreatedOn")]
        public string CreatedOnStr { get; set; }
        [AlbelioResourceDisplayName("Admin.Customers.Customers.Fields.CreationMethod")]
        public string CreationMethod { get; set; }
        [AlbelioResourceDisplayName("Admin.Customers.Customers.Fields.LastActivityDate")]
        public string LastActivityDateStr { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.Customers.IsAnonymized")]
        public bool IsAnonymized { get; set; }

        /// <summary>
        /// Non-nullable, so a customer who was never anonymized carries DateTime.MinValue here
        /// unless it is set; IsAnonymized tells which case applies.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Customers.Customers.AnonymizedOn")]
        public DateTime AnonymizedOn { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.Customers.AnonymizedByOperator")]
        public string AnonymizedByOperator { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.Customers.AnonymizeNotes")]
        public string AnonymizeNotes { get; set; }

        /// <summary>
        /// AllowDeleteCustomer, AllowAnonymizeCustomer and AllowPM are set by whoever fills the
        /// model; nothing in this class computes them.
        /// </summary>
        public bool AllowDeleteCustomer { get; set; }

        public bool AllowAnonymizeCustomer { get; set; }

        /// <summary>
        /// Created in the constructor, so binding posted PM fields fills this object and never
        /// meets a null.
        /// </summary>
        public SendPmModel SendPm { get; set; }

        public bool AllowPM { get; set; }

        #endregion

    }
}
