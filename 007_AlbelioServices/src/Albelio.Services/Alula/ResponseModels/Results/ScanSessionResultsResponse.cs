using System;
using System.Collections.Generic;

namespace Albelio.Services.Alula.ResponseModels.Results
{
    public class ScanSessionResultsResponse
    {
        public Guid Id { get; set; }
        public string PersonName { get; set; }
        public string EmailAddress { get; set; }
        // Alula identifier, ignore it if not required
        public Guid ProfileId { get; set; }
        public int AgeInYears { get; set; }
        public int HeightInCm { get; set; }
        public decimal WeightInKg { get; set; }
        public bool Smoking { get; set; }
        public bool BloodPressureMedication { get; set; }
        public ScanSessionProfileGender Gender{ get; set; }  
        public ScanSessionProfileDiabetes Diabetes { get; set; }
        public DateTime ResponseReceived { get; set; }
        // Alula identifier, ignore it if not required
        public Guid MeasurementId { get; set; }
        public bool HasError { get; set; }
        public string ErrorCode { get; set; }
        /// <summary>
        /// List of measurements read for this scan
        /// </summary>
        public List<MeasurementModel> Measurements { get; set; }
        /// <summary>
        /// Hold overall health score
        /// </summary>
        public HealthScoreModel HealthScore { get; set; }
        /// <summary>
        /// Date scan was performed by user
        /// </summary>
        public DateTime ScanDate { get; set; }
    }
}
