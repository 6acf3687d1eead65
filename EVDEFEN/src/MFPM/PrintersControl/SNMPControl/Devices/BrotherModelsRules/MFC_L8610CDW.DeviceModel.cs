using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    /// <summary>The IDeviceModel members of the rule beside its counters (MFC_L8610CDW.cs).</summary>
    public partial class MFC_L8610CDW
    {
        /// <summary>prtGeneralPrinterName.</summary>
        public string LoadModel()
        {
            return Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.5.1.1.16.1");
        }

        /// <summary>prtGeneralSerialNumber.</summary>
        public string GetSerialNumber()
        {
            return Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
        }

        public string GetFirmware()
        {
            return "";
        }

        public string GetMacAdress()
        {
            return "";
        }

        /// <summary>The rule reads no status of its own: false leaves it to the generic reading.</summary>
        public bool GetStatusDevice(ref Commons.Core.EnumsControl.Enum_AlertsLevels nivel, ref string status)
        {
            return false;
        }

        /// <summary>The rule reads no supplies of its own: the empty list leaves them to the generic reading.</summary>
        public List<Supply> GetSuppliesList()
        {
            return new List<Supply>();
        }
    }
}
