/*
 * Specializes Device for one manufacturer: it sets Manufacturer on construction and overrides how
 * counters, serial numbers and supplies are read. Counters are delegated to a model-rules object
 * chosen from the model string. Serial numbers come from a model-specific reader or from a chain
 * of SNMP OID reads. Supplies come from the base implementation, with GetStatusGeneric as a
 * fallback. Failures in serial and supply reading are appended to FeedBack, tagged with the
 * managed thread id, instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;

using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;


using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.EpsonModelsRules;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Descrição resumida para Epson Devices
    /// </summary>
    public class Epson : Device
    {

        #region "Construtor"
        /// <summary>
        /// Construtor
        /// </summary>
        public Epson()
        {
            Manufacturer = Enum_Manufacturers.Epson;
        }
        #endregion
        
        
        #region Métodos da Interface "IDevice"
        #region Métodos "Counters"
        /// <summary>
        /// Carrega os valores dos contadores do equipamento
        /// </summary>
        /// <returns></returns>
        public override List<Counter> GetCountersList()
        {
           
            this.Trace.Write("CONTADORES");
            this.Trace.Write("[MODELO]: " + this.GetModel());
            this.CountersList = new List<Counter>();

            IDeviceModel deviceModels = null;

            // Models L655, L6190 and L575 share the EpsonL655 rules; every other model, including
            // an empty or unrecognised one, uses EpsonDefault.
            switch (this.GetModel())
            {
                case "L655":
                case "L6190":
                case "L575":
                    deviceModels = new EpsonL655(this._ipAddress, this._community, this.Trace);
                    break;
                default:
                    deviceModels = new EpsonDefault(this._ipAddress, this._community, this.Trace);
                    break;       
            }

            // The chosen rules object's list replaces CountersList and is returned; exceptions
            // from it are not caught here.
            this.CountersList = deviceModels.GetCountersList();

            return this.CountersList;
        }
        #endregion

        
        
        #region SerialNumber
        /// <summary>
        /// Carrega serial number do equipamento
        /// </summary>
        /// <returns></returns>
        public override string GetSerialNumber()
        {
            try
            {
                // Switches on the Model property, whereas GetCountersList switches on GetModel().
                switch (this.Model)
                {
                    case "L395":

                        EpsonL395 oEpsonL395 = new EpsonL395(this.IPAddress, this.Trace);
                        SerialNumber = oEpsonL395.GetSerialNumber();
                        return SerialNumber;

                    default:

                        SerialNumber = Snmp.ReadOID(this.IPAddress, this.Community, ".1.3.6.1.4.1.1248.1.2.2.1.1.1.5.1");
                       
                        FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Serial desta impressora: " + SerialNumber;




                        // A reply that is empty or contains "EPSON" is treated as not being a
                        // serial, so the next OID is tried. The third read is returned as it
                        // comes, even if it fails the same test.
                        if (SerialNumber == "" || SerialNumber.Contains("EPSON"))
                        {
                            SerialNumber = Snmp.ReadOID(this.IPAddress, this.Community, ".1.3.6.1.4.1.1248.1.2.2.2.1.1.2.1.2");
                            if (SerialNumber == "" || SerialNumber.Contains("EPSON"))
                            {
                                SerialNumber = Snmp.ReadOID(this.IPAddress, this.Community, ".1.3.6.1.4.1.1248.1.1.3.1.1.33.0");
                            }
                        }

                        return SerialNumber;
                }
               
            }
            catch (Exception ex)
            {
                FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar o numero de serie da impressora. Descrição: " + ex.Message;
                // Any exception in either branch yields null rather than an empty string, with the
                // message kept in FeedBack.
                return null;
            }
        }

        #endregion

        #region "SuppliesList"
        /// <summary>
        /// Carrega a lista de suprimentos com seus valores
        /// </summary>        
        /// <returns></returns>
        public override List<Supply> GetSuppliesList()
        {

            List<Supply> _supplies = new List<Supply>();

            

            try
            {
                _supplies = base.GetSuppliesList();

                // An empty base list triggers the generic status reading; a non-empty one is
                // returned unchanged.
                if (_supplies.Count == 0)
                    _supplies = this.GetStatusGeneric();
                
            }
            catch (Exception ex)
            {
                // The exception is swallowed and the method returns whatever _supplies held at
                // that point, which is the fresh empty list if the base call threw.
                FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os suprimentos. Descrição: " + ex.Message;
            }

            return _supplies;
        }
        #endregion
        #endregion
    }

}
