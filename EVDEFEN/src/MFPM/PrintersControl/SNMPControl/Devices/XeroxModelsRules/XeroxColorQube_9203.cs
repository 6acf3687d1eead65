/*
 * Builds the counter list for a Xerox model from SNMP reads. First it finds which host-resources
 * device rows are the copy, fax, internet fax and scan sub-units. It then reads vendor counter
 * rows under either the main index "1" or one of those sub-unit indexes. Each counter type is
 * filled from one or more OID suffixes, sometimes summed and once subtracted, and it joins the
 * list only when its Total is above zero. GetSubUnit must run first, because the copy, fax and
 * scan OIDs are built from its result. Reads that fail to parse are skipped one by one, so a
 * partial answer still gives a partial list.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxColorQube_9203 : IXeroxCounterBehavior
    {
        private string _ip = "";
        private string _community = "";

        public XeroxColorQube_9203(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> listCounters = new List<Counter>();
            int valorContador = 0;
            bool parse = false;

            // The five-element array is replaced at once by GetSubUnit's four-element array. Slots
            // 0 to 3 hold the copy, fax, internet fax and scan indexes, and a slot stays null when
            // no device description matched it.
            string[] subUnits = new string[5];
            string oidIndex = "1"; //Index principal da impressora, podendo ser 2 para alguns modelos, outros ainda resultado em 1. 

            subUnits = GetSubUnit();
            string copyIndex = subUnits[0];
            string faxIndex = subUnits[1];
            string internetFaxIndex = subUnits[2];
            string scanIndex = subUnits[3];

            Counter generalCounter = new Counter(CounterType.General);
            // Total comes from the Printer-MIB marker life count. Mono and color come from
            // separate vendor rows, so Total is not derived from them and need not equal their
            // sum.
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out valorContador);
            if (parse)
                generalCounter.Total = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.34"), out valorContador);
            if (parse)
                generalCounter.Mono = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.33"), out valorContador);
            if (parse)
                generalCounter.Color = valorContador;

            // A counter whose reads all failed, or that reads zero, is left out of the list.
            if (generalCounter.Total > 0)
                listCounters.Add(generalCounter);

            Counter printCounter = new Counter(CounterType.Print);

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.7"), out valorContador);
            if (parse)
                printCounter.Mono = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.29"), out valorContador);
            if (parse)
                printCounter.Color = valorContador;

            printCounter.Total = printCounter.Mono + printCounter.Color;
            if (printCounter.Total > 0)
                listCounters.Add(printCounter);

            Counter copyCounter = new Counter(CounterType.Copy);

            // Copy values use the copy sub-unit index. If none was found, copyIndex is null, and
            // the concatenation yields an OID with an empty segment where the index should be.
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copyIndex + ".20.3"), out valorContador);
            if (parse)
                copyCounter.Mono = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copyIndex + ".20.25"), out valorContador);
            if (parse)
                copyCounter.Color = valorContador;

            copyCounter.Total = copyCounter.Mono + copyCounter.Color;
            if (copyCounter.Total > 0)
                listCounters.Add(copyCounter);

            Counter duplexCounter = new Counter(CounterType.Duplex);

            // For duplex, Total is the sum of two copy sub-unit rows, while Mono and Color come
            // from two main-index rows. Only Total decides whether the counter is added.
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copyIndex + ".20.5"), out valorContador);
            if (parse)
                duplexCounter.Total = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copyIndex + ".20.27"), out valorContador);
            if (parse)
                duplexCounter.Total = duplexCounter.Total + valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.9"), out valorContador);
            if (parse)
                duplexCounter.Mono = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.31"), out valorContador);
            if (parse)
                duplexCounter.Color = valorContador;

            if (duplexCounter.Total > 0)
                listCounters.Add(duplexCounter);

            Counter A3CopyCounter = new Counter(CounterType.A3Copy);

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copyIndex + ".20.6"), out valorContador);
            if (parse)
                A3CopyCounter.Mono = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copyIndex + ".20.28"), out valorContador);
            if (parse)
                A3CopyCounter.Color = valorContador;

            A3CopyCounter.Total = A3CopyCounter.Mono + A3CopyCounter.Color;
            if (A3CopyCounter.Total > 0)
                listCounters.Add(A3CopyCounter);

            Counter A3PrintCounter = new Counter(CounterType.A3Print);

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.44"), out valorContador);
            if (parse)
                A3PrintCounter.Mono = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.43"), out valorContador);
            if (parse)
                A3PrintCounter.Color = valorContador;

            A3PrintCounter.Total = A3PrintCounter.Mono + A3PrintCounter.Color;
            if (A3PrintCounter.Total > 0)
                listCounters.Add(A3PrintCounter);

            Counter FaxReceivedA4Counter = new Counter(CounterType.A4FaxReceived);

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + faxIndex + ".20.14"), out valorContador);
            if (parse)
                FaxReceivedA4Counter.Total = valorContador;

            if (FaxReceivedA4Counter.Total > 0)
                listCounters.Add(FaxReceivedA4Counter);

            Counter FaxReceivedA3Counter = new Counter(CounterType.A3FaxReceived);

            // This value is read from the internet fax sub-unit, not the fax sub-unit used by the
            // A4 received counter.
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + internetFaxIndex + ".20.17"), out valorContador);
            if (parse)
                FaxReceivedA3Counter.Total = valorContador;

            if (FaxReceivedA3Counter.Total > 0)
                listCounters.Add(FaxReceivedA3Counter);

            Counter FaxSentCounter = new Counter(CounterType.FaxSent);

            // Fax sent is the sum of the same suffix under the fax and internet fax indexes. For
            // example, 40 and 15 give 55.
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + faxIndex + ".20.13"), out valorContador);
            if (parse)
                FaxSentCounter.Total = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + internetFaxIndex + ".20.13"), out valorContador);
            if (parse)
                FaxSentCounter.Total = FaxSentCounter.Total + valorContador;

            if (FaxSentCounter.Total > 0)
                listCounters.Add(FaxSentCounter);

            Counter ScanCounter = new Counter(CounterType.Scan);

            // Scan total adds four suffixes under the scan index. Any suffix that fails to parse
            // simply contributes nothing.
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + scanIndex + ".20.11"), out valorContador);
            if (parse)
                ScanCounter.Total = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + scanIndex + ".20.12"), out valorContador);
            if (parse)
                ScanCounter.Total = ScanCounter.Total + valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + scanIndex + ".20.21"), out valorContador);
            if (parse)
                ScanCounter.Total = ScanCounter.Total + valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + scanIndex + ".20.23"), out valorContador);
            if (parse)
                ScanCounter.Total = ScanCounter.Total + valorContador;
    
            if (ScanCounter.Total > 0)
                listCounters.Add(ScanCounter);

            Counter coverage1 = new Counter(CounterType.ColorLevel_01);

            // This coverage value is the .20.80 reading minus the .20.34 reading, the same row
            // used for general mono. For example, 5000 and 3000 give 2000, and a result at or
            // below zero is not added.
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.80"), out valorContador);
            if (parse)
                coverage1.Total = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.34"), out valorContador);
            if (parse)
                coverage1.Total = coverage1.Total - valorContador;

            if (coverage1.Total > 0)
                listCounters.Add(coverage1);

            Counter coverage2 = new Counter(CounterType.ColorLevel_02);
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.81"), out valorContador);
            if (parse)
                coverage2.Total = valorContador;

            if (coverage2.Total > 0)
                listCounters.Add(coverage2);

            Counter coverage3 = new Counter(CounterType.ColorLevel_03);
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + oidIndex + ".20.82"), out valorContador);
            if (parse)
                coverage3.Total = valorContador;

            if (coverage3.Total > 0)
                listCounters.Add(coverage3);

            return listCounters;
        }

        /// <summary>
        /// Walks the host-resources device description column with repeated GET-NEXT calls,
        /// starting from the row before index 1. It records each row index with its description
        /// text, then sorts the rows into the four sub-unit slots by keyword.
        /// </summary>
        private string[] GetSubUnit()
        {
            string nextSubUnit = "1.3.6.1.2.1.25.3.2.1.3.0";
            string sU = string.Empty;
            string[] subUnitIndex = new string[4];

            int nextSubUnitInt = 0;

            // Dicionario {index, descricao}
            Dictionary<int, string> sUnit = new Dictionary<int, string>();
            while (true)
            {
                try
                {
                    // The ref argument is advanced to the OID the agent returns. The walk ends
                    // when that OID leaves the column prefix or when anything in this block
                    // throws.
                    SnmpManager.GetNextResponse(ref nextSubUnit, this._ip, this._community);
                    if (nextSubUnit.IndexOf("1.3.6.1.2.1.25.3.2.1.3") == -1)
                    {
                        break;
                    }
                    // The row index is the text left after the prefix is removed. For example,
                    // 1.3.6.1.2.1.25.3.2.1.3.5 gives 5. Any remainder that is not a plain integer
                    // throws and ends the walk.
                    nextSubUnitInt = System.Convert.ToInt32(nextSubUnit.Replace("1.3.6.1.2.1.25.3.2.1.3.", ""));
                }
                catch (Exception)
                {
                    break;
                }

                try
                {
                    if (nextSubUnitInt != 0)
                        sU = Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.25.3.2.1.3." + nextSubUnitInt.ToString());
                }
                catch (Exception)
                {
                    // A failed description read sets nextSubUnit to null, so this row is not
                    // recorded, and the next GET-NEXT starts from null.
                    nextSubUnit = null;
                }

                if (nextSubUnit != null)
                    sUnit.Add(nextSubUnitInt, sU);
            }

            // Keywords are tested in this order: copy, then "scann", then fax without "internet",
            // then fax with "internet". A description matching several keywords goes to the first
            // slot it matches, and a later row with the same keyword overwrites an earlier one.
            foreach (KeyValuePair<int, string> item in sUnit)
            {
                if (item.Value.ToLower().IndexOf("copy") > -1)
                {
                    subUnitIndex[0] = item.Key.ToString();
                }
                else if (item.Value.ToLower().IndexOf("scann") > -1)
                {
                    subUnitIndex[3] = item.Key.ToString();
                }
                else if (item.Value.ToLower().IndexOf("fax") > -1 && item.Value.ToLower().IndexOf("internet") == -1)
                {
                    subUnitIndex[1] = item.Key.ToString();
                }
                else if (item.Value.ToLower().IndexOf("fax") > -1 && item.Value.ToLower().IndexOf("internet") > -1)
                {
                    subUnitIndex[2] = item.Key.ToString();
                }
            }

            return subUnitIndex;          

        }
    }
}
