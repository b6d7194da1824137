/*
 * Overall health score for a scan, with its calculation time and number of data points.
 */
using System;

namespace Albelio.Services.Alula.ResponseModels.Results
{
    public class HealthScoreModel
    {
        public Guid HealthScoreId { get; set; }
        public DateTime DateCalculated { get; set; }
        
        public int HealthScore { get; set; }
        public int TotalDataPoints { get; set; }
    }
}
