/*
 * Reads copy and print page counters from one device over SNMP and writes each parsed value to a
 * Trace log. GetCountersList builds Copy, Print and General counters. GetTotalPages and
 * GetSeparatedCounter call it again and add its figures onto the caller's ref arguments. Every
 * call to those two methods therefore repeats all the SNMP reads.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.TraceControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterMPC300 : IRicohCounterBehavior
    {
        private string _ipAddress;
        private bool _isColor;
        private string _community;
        /// <summary>
        /// Written to in the constructor and in every method, so it must not be null.
        /// </summary>
        private Trace _trace;

        public CounterMPC300(string ip, bool isColor, string snmpCommunity, Trace trace)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
            _trace = trace;
            // Calling Write here means a null trace makes the constructor throw a
            // NullReferenceException.
            _trace.Write("[INICIALZANDO A COLETA DOS DADOS]");
        }

        public List<PrintersControl.SNMPControl.Counter> GetCountersList()
        {
            List<Counter> l = new List<Counter>();
            int i = 0;
            bool conversionOK;
            _trace.Write("[CONTADORES: LENDO AS MIBS]");

            #region Promete anotados
            #region CONTADOR DE COPIA [-]
            // Despite the name gen, this object is a Copy counter. Mono comes from index 57, and
            // Color is the sum of indices 56, 58 and 59.
            PrintersControl.SNMPControl.Counter gen = new PrintersControl.SNMPControl.Counter(CounterType.Copy);

            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.57"), out i);
            if (conversionOK)
            {
                _trace.Write("[COPY MONO]: " + i);
                // The += works on a newly created counter, so a reading that does not parse just
                // adds nothing.
                gen.Mono += i;
            }
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.56"), out i);
            if (conversionOK)
            {
                _trace.Write("[COPY COLOR]: " + i);
                gen.Color += i;
            }
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.58"), out i);
            if (conversionOK)
            {
                _trace.Write("[COPY COLOR]: " + i);
                gen.Color += i;
            }
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.59"), out i);
            if (conversionOK)
            {
                _trace.Write("[COPY COLOR]: " + i);
                gen.Color += i;
            }
            gen.Total = gen.Mono + gen.Color;
            // Total is Mono + Color. For example, 800 mono plus 150 + 20 + 5 colour gives 975.
            _trace.Write("[COPY TOTAL]: " + gen.Total);

            // Copy is listed only when its total is above 0.
            if (gen.Total > 0) l.Add(gen);
            #endregion
            #region CONTADOR DE IMPRESSÃO [-]
            PrintersControl.SNMPControl.Counter prt = new PrintersControl.SNMPControl.Counter(CounterType.Print);
            // Print mono comes from index 61, and Color sums indices 63, 62 and 60.
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.61"), out i);
            if (conversionOK)
            {
                _trace.Write("[PRINT MONO]: " + i);
                prt.Mono += i;
            }
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.63"), out i);
            if (conversionOK)
            {
                _trace.Write("[PRINT TWO COLOR]: " + i);
                prt.Color += i;
            }
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.62"), out i);
            if (conversionOK)
            {
                _trace.Write("[PRINT SINGLE COLOR]: " + i);
                prt.Color += i;
            }
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.60"), out i);
            if (conversionOK)
            {
                _trace.Write("[PRINT FULL COLOR]: " + i);
                prt.Color += i;
            }
            prt.Total = prt.Mono + prt.Color;
            _trace.Write("[PRINT TOTAL]: " + prt.Total);

            if (prt.Total > 0) l.Add(prt);
            #endregion
            #region CONTADOR GERAL [-]
            PrintersControl.SNMPControl.Counter utot = new PrintersControl.SNMPControl.Counter(CounterType.General);
            // General is summed from the local Print and Copy objects, including one that was left
            // out of the list.
            utot.Mono = prt.Mono + gen.Mono;
            utot.Color = prt.Color + gen.Color;
            utot.Total = utot.Mono + utot.Color;
            _trace.Write("[CONTADOR GERAL]");
            _trace.Write("[CONTADOR GERAL MONO]: " + utot.Mono);
            _trace.Write("[CONTADOR GERAL COLOR]: " + utot.Color);
            _trace.Write("[CONTADOR TOTA]: " + utot.Total);
            _trace.Write("[/CONTADOR GERAL]");
            // Unlike Copy and Print, General is added without checking its total, so the returned
            // list has at least one entry.
            l.Add(utot);
            #endregion
            #endregion

            return l;
        }

        /// <summary>
        /// Adds the first General counter's Mono and Color onto the caller's values rather than
        /// assigning them, so callers must pass their starting totals in.
        /// </summary>
        public void GetTotalPages(ref int totalMono, ref int totalColor)
        {
            List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter> counters = new List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter>();
            counters = GetCountersList();

            foreach (Counter c in counters)
            {
                if (c.Type == CounterType.General)
                {
                    totalMono = totalMono + c.Mono;
                    totalColor = totalColor + c.Color;
                    // The break stops at the first General entry, which is the only one this class
                    // builds.
                    break;
                }
            }
        }

        /// <summary>
        /// Adds each Print and Copy entry onto the matching ref pair. General entries match none of
        /// the checks and are skipped. No Scan counter is built in GetCountersList, so the two scan
        /// arguments come back unchanged.
        /// </summary>
        public void GetSeparatedCounter(ref int contPrintPB, ref int contPrintCOR, ref int contCopyPB, ref int contCopyCOR, ref int contScanPB, ref int contScanCOR)
        {
            _trace.Write("Pegando os contadores separadamente....");
            List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter> counters = new List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter>();
            counters = GetCountersList();

            foreach (Counter c in counters)
            {
                if (c.Type == CounterType.Print)
                {
                    contPrintPB = contPrintPB + c.Mono;
                    contPrintCOR = contPrintCOR + c.Color;
                    _trace.Write("[PRINT]");
                    _trace.Write("[contPrintPB]: " + contPrintPB);
                    _trace.Write("[contPrintCOR]: " + contPrintCOR);
                    _trace.Write("[/PRINT]");
                    // The continue moves on to the next counter, so every counter in the list gets
                    // added.
                    continue;
                }

                if (c.Type == CounterType.Copy)
                {
                    contCopyPB = contCopyPB + c.Mono;
                    contCopyCOR = contCopyCOR + c.Color;
                    _trace.Write("[COPY]");
                    _trace.Write("[contCopyPB]: " + contCopyPB);
                    _trace.Write("[contCopyCOR]: " + contCopyCOR);
                    _trace.Write("[/COPY]");
                    continue;
                }

                if (c.Type == CounterType.Scan)
                {
                    contScanPB = contScanPB + c.Mono;
                    contScanCOR = contScanCOR + c.Color;
                    _trace.Write("[SCAN]");
                    _trace.Write("[contScanPB]: " + contScanPB);
                    _trace.Write("[contScanCOR]: " + contScanCOR);
                    _trace.Write("[/SCAN]");
                    continue;
                }
            }

            if (counters.Count == 0)
            {
                _trace.Write("Não existe dados de contadores para ser capiturados...");
            }
        }
    }
}
