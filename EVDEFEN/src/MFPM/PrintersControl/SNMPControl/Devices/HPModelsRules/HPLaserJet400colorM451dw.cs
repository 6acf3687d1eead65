using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// LaserJet 400 color M451dw and the Color LaserJet Pro M454/M479: the page count (with its
    /// colour part when the printer is colour) and duplex pages.
    /// </summary>
    public class HPLaserJet400colorM451dw : IHPCounterBehavior
    {
        private readonly string _ip;
        private readonly string _community;
        private readonly bool _isColor;

        public HPLaserJet400colorM451dw(string ip, string community, bool isColor)
        {
            _ip = ip;
            _community = community;
            _isColor = isColor;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            HPReadings.AddGeneral(counters, _ip, _community, _isColor);
            HPReadings.Add(counters, _ip, _community, CounterType.Duplex, HPReadings.DuplexPages, true);
            return counters;
        }
    }
}
