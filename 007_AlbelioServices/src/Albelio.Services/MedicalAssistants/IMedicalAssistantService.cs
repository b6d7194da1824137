using Albelio.Core.Domain.MedicalAssistants;

namespace Albelio.Services.MedicalAssistants
{
    /// <summary>
    /// Medical assistant service interface: one assistant a specialist
    /// </summary>
    public partial interface IMedicalAssistantService
    {
        MedicalAssistant GetMedicalAssistantByOnlineNutritionistId(int onlineNutritionistId);

        void InsertMedicalAssistant(MedicalAssistant medicalAssistant);

        void UpdateMedicalAssistant(MedicalAssistant medicalAssistant);
    }
}
