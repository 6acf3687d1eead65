/*
 * Reads two vendor SNMP values for one device and writes them into the caller's print and copy
 * counters through ref parameters. Each reply is parsed with int.TryParse, so a failed or
 * non-numeric reply leaves the caller's variables as they were.
 */
using EVDEFEN.Commons.Core.TraceControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    public class Brother_8080
    {
        private string _ipAddress;

        private string _community;

        public Brother_8080(string ipAddress, string community)
        {
            _ipAddress = ipAddress;
            _community = community;
        }

        public void GetSeparatedCounter(ref int contPrintPB, ref int contPrintCOR, ref int contCopyPB, ref int contCopyCOR, ref int contScanPB, ref int contScanCOR)
        {
            bool valReadingOK = false;
            int val;
            // int.TryParse returns false for a null reply too, so only a numeric answer touches
            // contPrintPB, and contPrintCOR is zeroed only in that same branch.
            valReadingOK = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.1"), out val);
            if (valReadingOK)
            {
                contPrintPB = val;
                contPrintCOR = 0;
            }
            valReadingOK = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.2"), out val);
            if (valReadingOK)
            {
                contCopyPB = val;
                contCopyCOR = 0;
            }
        }
    }
}
