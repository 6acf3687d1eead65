/*
 * Reads a printer's page total, serial number and supplies over SNMP for a device whose
 * manufacturer is set to Ricoh. GetCountersList reads a raw total and a unit code from two OIDs,
 * scales the total by that code and returns at most one General counter. Failures are written to
 * FeedBack rather than thrown.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System;
using System.Collections.Generic;
namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class Infoprint : Device
    {
        public Infoprint()
        {
            Manufacturer = Enum_Manufacturers.Ricoh;
        }
        /// <summary>
        /// Método genérico que retorna numa lista de contadores da Impressora Ricoh
        /// </summary>
        /// <returns></returns>
        public override List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter> GetCountersList()
        {
            // A new list is made on each call, so a call that finds no positive total leaves
            // CountersList empty.
            CountersList = new List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter>();
            int v;
            bool res;
            Counter counter = new Counter(CounterType.General);
            // If the reply does not parse as an Int32, Total keeps the value the Counter
            // constructor gave it.
            res = Int32.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out v);
            if (res) counter.Total = v;

            string oidValorMedida = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.3.1.1");
            // A total that is not above zero adds no counter and only writes a message to
            // FeedBack; an empty unit reply keeps the total unscaled but still adds it.
            if (counter.Total > 0)
            {
                if (oidValorMedida != "")
                {
                    switch (oidValorMedida)
                    {
                        // Each unit code picks a fixed scaling: for example code "4" turns
                        // 3,000,000 into 3, code "15" turns 150,000 into 15, and code "16" turns
                        // 1,000 into 304.8, rounded to 305.
                        case "3":
                            try
                            {
                                counter.Total = Convert.ToInt32(Convert.ToDouble(counter.Total / 10000 * 2.54));
                            }
                            catch { }
                            break;
                        case "4":
                            counter.Total = counter.Total / 1000000;
                            break;
                        case "15":
                            counter.Total = counter.Total / 10000;
                            break;
                        case "16":
                            try
                            {
                                // Multiplying by 0.3048 is done in double; a result beyond Int32
                                // range throws and the catch keeps the unscaled value.
                                counter.Total = Convert.ToInt32(Convert.ToDouble(counter.Total * 0.3048));
                            }
                            catch { }
                            break;
                        // Any other unit code leaves the total as read.
                        default:
                            counter.Total = counter.Total;
                            break;
                    }
                }

                CountersList.Add(counter);
            }
            else
                FeedBack += $"\r\nThread ID = {System.Threading.Thread.CurrentThread.ManagedThreadId}. Erro ao pegar os contadores Infoprint.";
            return CountersList;
        }

        public override string GetSerialNumber()
        {
            // The raw serial reply passes through ClearSerialNumber before it is stored and
            // logged.
            _serialNumber = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
            _serialNumber = ClearSerialNumber(_serialNumber);

            FeedBack += $"\r\nThread ID = {System.Threading.Thread.CurrentThread.ManagedThreadId}. Serial desta impressora: {_serialNumber}";
            return _serialNumber;
        }

        public override List<Supply> GetSuppliesList()
        {
            // If the base call throws, this empty list is what is returned.
            _suppliesList = new List<Supply>();
            try
            {
                _suppliesList = base.GetSuppliesList();
                // The generic status read is tried only when the base read finds no supplies.
                if(_suppliesList.Count == 0)
                    _suppliesList = GetStatusGeneric();      
            }
            catch (Exception ex)
            {
                FeedBack += $"\r\nThread ID = {System.Threading.Thread.CurrentThread.ManagedThreadId}. Erro ao pegar os suprimentos. Descrição: {ex.Message}";
            }
            return _suppliesList;
        }

    }
}
