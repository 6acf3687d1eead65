using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// Color LaserJet CM4730 and the other LaserJet and Color LaserJet names without a rule of
    /// their own: the page count (with its colour part when the printer is colour), copies, scans
    /// and duplex pages.
    /// </summary>
    public class HPLaserJetCM4730 : IHPCounterBehavior
    {
        private readonly string _ip;
        private readonly string _community;
        private readonly bool _isColor;

        public HPLaserJetCM4730(string ip, string community)
            : this(ip, community, true)
        {
        }

        public HPLaserJetCM4730(string ip, string community, bool isColor)
        {
            _ip = ip;
            _community = community;
            _isColor = isColor;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            HPReadings.AddGeneral(counters, _ip, _community, _isColor);
            HPReadings.Add(counters, _ip, _community, CounterType.Copy, HPReadings.CopyPages, true);
            HPReadings.Add(counters, _ip, _community, CounterType.Scan, HPReadings.ScanPages, false);
            HPReadings.Add(counters, _ip, _community, CounterType.Duplex, HPReadings.DuplexPages, true);
            return counters;
        }
    }
}
