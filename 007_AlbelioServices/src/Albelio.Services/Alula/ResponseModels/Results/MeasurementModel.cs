/*
 * One measured signal from a scan, with its unit, display order, category and acceptable range;
 * HasNormalValue is derived from Value and the two range bounds.
 */
using System.ComponentModel;

namespace Albelio.Services.Alula.ResponseModels.Results
{
    public class MeasurementModel
    {
        public string KeyName { get; set; }
        public string SignalName { get; set; }
        public string SignalDescription { get; set; }
        public string Unit { get; set; }
        public decimal Value { get; set; }
        public int DisplayOrderNumber { get; set; }
        public string AdditionalInfo { get; set; }
        public string Category { get; set; }
        public string AcceptedRange { get; set; }
        public decimal AcceptableRangeLow { get; set; }
        public decimal AcceptableRangeHigh { get; set; }
        public bool HasNormalValue
        {
            get
            {
                // Both bounds are inclusive: with a range of 60 to 100, values 60 and 100 count as
                // normal and 59.9 does not. The AcceptedRange text plays no part.
                return Value >= AcceptableRangeLow && Value <= AcceptableRangeHigh;
            }
        }
    }
}
