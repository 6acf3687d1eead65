/*
 * Reads a device's counters over SNMP: a general page count split into colour and mono, plus scan,
 * fax received and fax sent totals. Each value is parsed with int.TryParse, and a counter joins
 * the list only when its reads parse and its total is above zero. Exceptions from Snmp.ReadOID are
 * not caught here and leave the method.
 */
using System.Collections.Generic;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPColorLaserJetCM2320 : IHPCounterBehavior
    {
        string _ipAddress;
        string _community;

        public HPColorLaserJetCM2320(string ip, string community)
        {
            _ipAddress = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> cList = new List<Counter>();
            Counter cItem;

            bool ok = false;

            int v;

            //Geral
            cItem = new Counter(CounterType.General);
            // The general counter needs both reads to succeed, and mono is total minus colour, so
            // 1500 total and 400 colour give 1100 mono. If the colour value does not parse, no
            // general counter is added.
            ok = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out v);

            if (ok)
            {
                cItem.Total = v;
                cItem.Mono = v;

                ok = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.2.7.0"), out v);

                if (ok)
                {
                    cItem.Color = v;
                    cItem.Mono = cItem.Total - cItem.Color;

                    if (cItem.Total > 0)
                        cList.Add(cItem);
                }
            }

            //Scan
            cItem = new Counter(CounterType.Scan);

            // Scan and the two fax counters are single reads that go straight into Total, each
            // added only when positive.
            ok = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.2.2.1.74.0"), out v);

            if (ok)
            {
                cItem.Total = v;

                if (cItem.Total > 0)
                    cList.Add(cItem);
            }

            //Fax Recebido
            cItem = new Counter(CounterType.FaxReceived);

            ok = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.3.7.1.32.0"), out v);

            if (ok)
            {
                cItem.Total = v;

                if (cItem.Total > 0)
                    cList.Add(cItem);
            }

            //Fax Enviado
            cItem = new Counter(CounterType.FaxSent);

            ok = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.3.7.1.36.0"), out v);

            if (ok)
            {
                cItem.Total = v;

                if (cItem.Total > 0)
                    cList.Add(cItem);
            }


            return cList;
        }
    }
}
