using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Messages;
using System.Collections.Generic;

namespace Albelio.Services.Common
{
    /// <summary>
    /// Template Token provider
    /// </summary>
    public partial interface IDocumentPdfTokenProvider
    {
        /// <summary>
        /// Adds clinic tokens to the provided tokens list.
        /// </summary>
        /// <param name="tokens"></param>
        void AddClinicTokens(List<Token> tokens, string logopath);

        /// <summary>
        /// Adds patient tokens to the provided tokens list.
        /// </summary>
        /// <param name="tokens"></param>
        /// <param name="customer"></param>
        void AddPatientTokens(List<Token> tokens, Customer customer);

        /// <summary>
        /// Add proforma invoice tokens to the provided tokens list.
        /// </summary>
        /// <param name="tokens"></param>
        void AddProformaInvoiceTokens(List<Token> tokens);

        /// <summary>
        /// Adds consultation tokens to the provided tokens list.
        /// </summary>
        /// <param name="tokens"></param>
        void AddConsultationTokens(List<Token> tokens, Consultation consultation);

        /// <summary>
        /// Adds doctor tokens to the provided tokens list.
        /// </summary>
        /// <param name="tokens"></param>
        void AddDoctorTokens(List<Token> tokens, OnlineNutritionist doctor, string signature, string profilePicture);

        /// <summary>
        /// Adds questionnaire tokens to the provided tokens list.
        /// </summary>
        /// <param name="tokens"></param>
        void AddQuestionnaireContentTokens(List<Token> tokens, MedicalDocumentModel medicalDocumentModel, PdfTemplateType templateType);
    }
}
