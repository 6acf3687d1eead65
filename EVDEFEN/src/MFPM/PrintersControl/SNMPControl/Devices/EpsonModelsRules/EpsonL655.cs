/*
 * Serves one Epson model by SNMP. The model name and serial come from single OID reads. The
 * counter list always holds a general counter, whose mono and color values are read from two
 * vendor OIDs when the counter starts with no pages. Status, supplies, firmware and MAC are not
 * read here: they return false, empty lists or empty strings, and color and scan are reported as
 * true. The constructor sets the IP and community passed to every SNMP read, and the trace that
 * receives the counter-reading log lines.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.EpsonModelsRules
{
    using EVDEFEN.Commons.Core;
    using EVDEFEN.Commons.Core.EnumsControl;
    using EVDEFEN.Commons.Core.TraceControl;
    using System.Net.NetworkInformation;

    public class EpsonL655 : IDeviceModel
    {
        private Trace _trace = null;
        private string _ip = "";
        private string _community = "";

        public EpsonL655(string ip, string community, Trace trace)
        {
            _ip = ip;
            _community = community;
            _trace = trace;
        }

        public List<Counter> GetCountersList()
        {
            _trace.Write("Obtendo dados de contadores da regra da L655");

            List<Counter> counters = new List<Counter>();
            Counter generalCounter = new Counter(CounterType.General);
            Counter copyCounter = new Counter(CounterType.Copy);
            Counter printCounter = new Counter(CounterType.Print);
            Counter scanCounter = new Counter(CounterType.Scan);

            HtmlAgilityPack.HtmlNodeCollection infos = null;
            int valorContador = 0;
            bool parse = false;

            // The logged values are those of the newly built counter, before any SNMP read fills
            // it.
            _trace.Write("///////////////////CONTADOR GERAL////////////////////////////");
            _trace.Write("[Contador Mono]: " + generalCounter.Mono.ToString());
            _trace.Write("[Contador Color]: " + generalCounter.Color.ToString());
            _trace.Write("//////////////////////////////////////////////////////////////");

            // This branch is the fallback read. Each OID value is applied only if it parses as an
            // int, so a failed or non-numeric read leaves that field unchanged.
            if (generalCounter.Mono + generalCounter.Color <= 0)
            {
                _trace.Write("Não foi coletado corretamente os dados de contadores");
                _trace.Write("Obtendo contador geral pela MIB");
                parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.1248.1.2.2.27.1.1.3.1.1"), out valorContador);
                if (parse)
                {
                    generalCounter.Mono = valorContador;
                }
                parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.1248.1.2.2.27.1.1.4.1.1"), out valorContador);
                if (parse)
                {
                    generalCounter.Color = valorContador;
                }
                
                // Total is recomputed as the sum of the two fields. For example, mono 1200 and
                // color 300 give a total of 1500.
                generalCounter.Total = generalCounter.Mono + generalCounter.Color;
            }

            // The general counter is added whatever its values, even when both reads failed to
            // parse.
            counters.Add(generalCounter);

            if (infos != null)
            {
                copyCounter.Mono = System.Convert.ToInt32(infos[6].InnerText);
                copyCounter.Color = System.Convert.ToInt32(infos[7].InnerText);
                copyCounter.Total = copyCounter.Mono + copyCounter.Color;
                counters.Add(copyCounter);

                scanCounter.Mono = System.Convert.ToInt32(infos[10].InnerText);
                scanCounter.Color = System.Convert.ToInt32(infos[11].InnerText);
                scanCounter.Total = scanCounter.Mono + scanCounter.Color;
                counters.Add(scanCounter);

                printCounter.Mono = System.Convert.ToInt32(infos[12].InnerText);
                printCounter.Color = System.Convert.ToInt32(infos[13].InnerText);
                printCounter.Total = printCounter.Mono + printCounter.Color;
                counters.Add(printCounter);

            }

            return counters;
        }

        /// <summary>prtGeneralPrinterName.</summary>
        public string LoadModel()
        {
            return Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.5.1.1.16.1");
        }

        /// <summary>The serial of the Epson table (the first OID Epson reads for it).</summary>
        public string GetSerialNumber()
        {
            return Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1248.1.2.2.1.1.1.5.1");
        }

        public string GetFirmware()
        {
            return "";
        }

        public string GetMacAdress()
        {
            return "";
        }

        /// <summary>
        /// The color and scan answers are constants and are not read from the device.
        /// </summary>
        public bool GetIsColor()
        {
            return true;
        }

        public bool GetIsScan()
        {
            return true;
        }

        /// <summary>The rule reads no status of its own: false leaves it to the generic reading.</summary>
        public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
        {
            return false;
        }

        /// <summary>The rule reads no supplies of its own: Epson reads them from the Printer-MIB.</summary>
        public List<Supply> GetSuppliesList()
        {
            return new List<Supply>();
        }
    }
}
