/*
 * Reads General, Print, Copy and Scan counters over SNMP and derives an alert level by matching
 * phrases in a status text read from another OID. Each counter is listed only when its Total is
 * positive. The first three copy a single reading into both Total and Mono, while Scan sums a
 * color reading and a mono reading. GetStatus reads the text once, then runs an ordered chain of
 * substring tests on its lower-cased form, and the first branch that matches decides the level.
 */
using System;
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraFSDefault : IKyoceraCounterBehavior
    {
        private string _ipAddress = "";
        private bool _isColor = false;
        private string _community = "";

        public KyoceraFSDefault(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();

            int temp = 0;
            bool success = false;
            Counter TotalCounter = new Counter(CounterType.General);




            // Here Total receives the reading and Mono is copied from it, the reverse of the order
            // used by the Scan counter below.
            success = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out temp);
            if (success) TotalCounter.Total = temp;

            TotalCounter.Mono = TotalCounter.Total;
            if (TotalCounter.Total > 0) counters.Add(TotalCounter);

            Counter PrintCounter = new Counter(CounterType.Print);
            success = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.2.0"), out temp);
            if (success) PrintCounter.Total = temp;
           
            PrintCounter.Mono = PrintCounter.Total;
            if (PrintCounter.Total > 0) counters.Add(PrintCounter);

            Counter CopyCounter = new Counter(CounterType.Copy);
            success = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out temp);
            if (success) CopyCounter.Total = temp;
            
            CopyCounter.Mono = CopyCounter.Total;
            if (CopyCounter.Total > 0) counters.Add(CopyCounter);

            Counter ScanCounter = new Counter(CounterType.Scan);
            success = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.28"), out temp);
            if (success) ScanCounter.Color = temp;

            success = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.29"), out temp);
            if (success) ScanCounter.Mono = temp;
            
            // Example: 40 from the first scan OID and 60 from the second give a Scan Total of 100,
            // which is listed.
            ScanCounter.Total = ScanCounter.Color + ScanCounter.Mono;
            if(ScanCounter.Total >0) counters.Add(ScanCounter);

            return counters;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel,ref string status)
        {
            // status is set to the raw reading whatever level follows, and that same text is what
            // the phrases are tested against.
            status = Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.1347.43.18.2.1.2.1.1");

            // An empty reading counts as Ok. Every test lower-cases the text first, so a phrase
            // must be written in lower case to match.
            if( status == "" || status.ToLower().Contains("pronta") || (status.ToLower().Contains("conta incorrecta") || status.ToLower().Contains("id incorrecta")) )
                {
                nivel = Enum_AlertsLevels.Ok;
            }
            else if( status.ToLower().Contains("a bandeja interior está cheia de papel. remova o papel"))
            {
                nivel = Enum_AlertsLevels.Warning;
            }
            else if (status.ToLower().Contains("coloque papel"))
            {
                nivel = Enum_AlertsLevels.Warning;
            }
            else if (status.ToLower().Contains("toner") || status.ToLower().Contains("erro de conta") || status.ToLower().Contains("erro de memória")
                || status.ToLower().Contains("erro no disco ram")
                || status.ToLower().Contains("erro de envio")
                || status.ToLower().Contains("erro de kpdl")
                || status.ToLower().Contains("falha a armazenar dados")
                 || status.ToLower().Contains("ficheiro não encontrado"))
            { nivel = Enum_AlertsLevels.Warning; }
            else if (status.ToLower().Contains("revelador não se encontra")
                || status.ToLower().Contains("erro")
                || status.ToLower().Contains("tampa")
                || status.ToLower().Contains("feche")
                || status.ToLower().Contains("coloque o original")
                || status.ToLower().Contains("falha da máquina") || status.ToLower().Contains("impossível ") && status.ToLower().Contains("executar") || status.ToLower().Contains("impossível ") && status.ToLower().Contains("imprimir"))
            {
                // Reached only when no earlier branch matched, so erro de memória stays a Warning,
                // while any other text containing erro, or impossível together with executar or
                // imprimir (&& binds tighter than ||), is an Error.
                nivel = Enum_AlertsLevels.Error;
            }
            else
            {
                // Text that matches none of the phrases is Ok.
                nivel = Enum_AlertsLevels.Ok;
            }
        }
    }
}
