namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// Business Inkjet 2300: the serial number is the HP MIB's, after its two leading characters.
    /// </summary>
    public class BusinessInkjet2300 : IHPSerialBehavior
    {
        private readonly string _ip;
        private readonly string _community;

        public BusinessInkjet2300(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public string GetSerialNumber()
        {
            string serial = Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.1.3.3.0");
            return serial.Length > 2 ? serial.Substring(2).Trim() : "";
        }
    }
}
