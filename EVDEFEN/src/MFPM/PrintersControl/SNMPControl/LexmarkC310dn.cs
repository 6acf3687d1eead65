/*
 * Reads Lexmark page counters over SNMP and builds up to two Counter entries, Print and General.
 * The General entry reuses the Print entry's Mono and Color values.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Holds the connection settings and trace given to the constructor, and implements both the
    /// Ricoh and the Lexmark counter interfaces with one counter routine.
    /// </summary>
    public class LexmarkC310dn : IRicohCounterBehavior, ILexmarkCounterBehavior
    {
        private string _ipAddress;
        private bool _isColor;
        private string _community;
        private Commons.Core.TraceControl.Trace _trace;
        public LexmarkC310dn(string ip, bool isColor, string snmpCommunity, Commons.Core.TraceControl.Trace trace)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
            _trace = trace;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> cntrs = new List<Counter>();

            int intValue = 0;
            bool b = false;

            Counter cPrinter = new Counter(CounterType.Print);
            // A reply that does not parse leaves Mono at its initial value, and a trace line is
            // written.
            b = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.641.6.4.2.1.1.4.1.5"), out intValue);
            if (b) cPrinter.Mono = intValue;
            else
            {
                _trace.Write("Não tem valor" + cPrinter.Mono.ToString());
            }

            b = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.641.6.4.2.1.1.4.1.6"), out intValue);
            // Color is added to its current value rather than assigned.
            if (b) cPrinter.Color += intValue;

            cPrinter.Total = cPrinter.Mono + cPrinter.Color;

            // The Print counter is kept only when Mono plus Color is above 0.
            if (cPrinter.Total > 0)
            {
                cntrs.Add(cPrinter);
            }
            else
            {
                _trace.Write("Não tem valor" + cPrinter.Mono.ToString());
            }

            Counter cGeneral = new Counter(CounterType.General);

            // Uses a separate General total OID. If that read fails, the total falls back to Mono
            // plus Color. For example, 100 mono and 50 color give a Total of 150.
            b = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.641.6.4.2.1.1.4.1.3"), out intValue);
            cGeneral.Mono = cPrinter.Mono;
            cGeneral.Color = cPrinter.Color;
            cGeneral.Total = intValue;

            if (b)
            {
                cGeneral.Total = intValue;
            }
            else
            {
                cGeneral.Total =  cGeneral.Mono + cGeneral.Color;
            }

            if (cGeneral.Total > 0)
            {
                cntrs.Add(cGeneral);
            }

            return cntrs;
        }
    }
}
