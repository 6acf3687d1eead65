using System.Collections.Generic;
using EVDEFEN.Commons.Core.TraceControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// LaserJet 400 family (M401, M425 MFP, M475 colour MFP, M553), read with the community
    /// "public": the page count (with its colour part when the printer is colour), copies and
    /// scans.
    /// </summary>
    public class HPLaserJetPro400MfpM425dn : IHPCounterBehavior
    {
        private readonly string _ip;
        private readonly string _community;
        private readonly Trace _trace;
        private readonly bool _isColor;

        public HPLaserJetPro400MfpM425dn(string ip, Trace trace, bool isColor)
        {
            _ip = ip;
            _community = "public";
            _trace = trace;
            _isColor = isColor;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            HPReadings.AddGeneral(counters, _ip, _community, _isColor);
            HPReadings.Add(counters, _ip, _community, CounterType.Copy, HPReadings.CopyPages, true);
            HPReadings.Add(counters, _ip, _community, CounterType.Scan, HPReadings.ScanPages, false);
            _trace.Write("Contadores da " + _ip + ": " + counters.Count);
            return counters;
        }
    }
}
