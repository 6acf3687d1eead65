/*
 * Reads a Panasonic device's page counters and serial number over SNMP, and uses the Device base
 * implementation for supplies. Counters come from a single generic method, with no per-model
 * rules. Each counter is added only when its total is positive, and each miss adds a note to
 * FeedBack.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System;
using System.Collections.Generic;
using System.Threading;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class Panasonic : Device
    {
        public Panasonic()
        {
            // Tags each instance with the PANASONIC manufacturer value when it is constructed.
            Manufacturer = Enum_Manufacturers.PANASONIC;
        }
        #region GetCounters
        public override List<Counter> GetCountersList()
        {
            CountersList = new List<Counter>();

            // The empty list created just above is replaced at once by the generic reading.
            CountersList = GetCountersListDefault();
            return CountersList;
        }

        private List<Counter> GetCountersListDefault()
        {
            List<Counter> lstCounters = new List<Counter>();
            int total = 0;
            bool result = false;

            #region Counter Impressora Panasonic Geral
            Counter co_General = new Counter(CounterType.General);
            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out total);
            if (result)
                co_General.Total = total;
            // Mono is copied from Total even when the parse fails, so both keep the same value.
            co_General.Mono = co_General.Total;
            if (co_General.Total > 0) lstCounters.Add(co_General);
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contador Geral Panasonic.";
            #endregion

            #region Counter Impressora Panasonic Scan
            Counter co_Scan = new Counter(CounterType.Scan);

            // The scan total is the sum of four vendor OIDs, and a read that fails to parse adds
            // nothing. For example, 10, 20, a failure and 5 give 35.
            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.258.402.1.4.2.1.5.3"), out total);
            if (result)
                co_Scan.Total = total;

            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.258.402.1.4.2.1.5.4"), out total);
            if (result)
                co_Scan.Total += total;

            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.258.402.1.4.2.1.5.7"), out total);
            if (result)
                co_Scan.Total += total;

            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.258.402.1.4.2.1.5.8"), out total);
            if (result)
                co_Scan.Total += total;

            if (co_Scan.Total > 0) lstCounters.Add(co_Scan);
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contador Scan Panasonic.";
            #endregion

            #region Counter Impressora Panasonic FaxReceived
            // Fax received, copy and print below each come from a single vendor OID and set only
            // Total.
            Counter co_FaxReceived = new Counter(CounterType.FaxReceived);
            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.258.402.1.4.2.1.5.9"), out total);
            if (result)
                co_FaxReceived.Total = total;

            if (co_FaxReceived.Total > 0) lstCounters.Add(co_FaxReceived);
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contador Fax Received Panasonic.";
            #endregion

            #region Counter Impressora Panasonic Copy
            Counter co_Copy = new Counter(CounterType.Copy);
            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.258.402.1.4.2.1.5.5"), out total);
            if (result)
                co_Copy.Total = total;

            if (co_Copy.Total > 0) lstCounters.Add(co_Copy);
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contador de Copias Panasonic.";
            #endregion

            #region Counter Impressora Panasonic Print
            Counter co_Print = new Counter(CounterType.Print);
            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.258.402.1.4.2.1.5.6"), out total);
            if (result)
                co_Print.Total = total;

            if (co_Print.Total > 0) lstCounters.Add(co_Print);
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contador de Print Panasonic.";
            #endregion

            return lstCounters;
        }
        #endregion

        public override string GetSerialNumber()
        {
            SerialNumber = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.258.405.1.1.1.4.0");
            // Spaces are removed only when "rlu" appears in any letter case; for example, "RLU 123
            // 45" becomes "RLU12345". SerialNumber must not be null for ToLower.
            if (SerialNumber.ToLower().IndexOf("rlu") > -1) //As vezes vem com espaços em branco entre os números, o que faz com que ele desconsidere.
                SerialNumber = SerialNumber.Replace(" ", "");
            // The serial is also recorded in FeedBack together with the thread id.
            FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Serial desta impressora: " + SerialNumber;
            return SerialNumber;
        }

        public override List<Supply> GetSuppliesList()
        {
            _suppliesList = new List<Supply>();
            // Replaces the empty list created above with the base class result.
            _suppliesList = base.GetSuppliesList();
            return _suppliesList;
        }
    }
}
