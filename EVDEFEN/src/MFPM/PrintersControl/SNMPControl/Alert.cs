/*
 * Plain data holder for one alert: a text description, four classification codes from Enum_Alerts
 * and an integer Location, all freely settable with no validation.
 */
using static EVDEFEN.MFPM.PrintersControl.SNMPControl.Enum_Alerts;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class Alert
    {
        public string Description { get; set; }
        public enum_DescriptionCode DescriptionCode { get; set; }
        public enum_SeverityLevel Severity { get; set; }
        public enum_TrainingLevel Training { get; set; }
        public enum_Group Group { get; set; }
        public int Location { get; set; }

        public Alert()
        {
        }
    }
}
