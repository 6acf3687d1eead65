/*
 * Holds one device address and SNMP community, reads a single vendor OID and sends the raw reply
 * to a per-device trace log. GetTonerLevels fills no field of the TonerLevels it returns. Any
 * exception from the read or the logging is caught and written to the same trace.
 */
using EVDEFEN.Commons.Core.TraceControl;
using System;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    public class Brother_8950
    {
        private string _ipAddress;

        private string _community;

        private string _traceFolder;

        private Trace _trace;

        private Trace Trace
        {
            get
            {
                // The trace is created on first use only, so an instance that is never asked for
                // toner levels never initializes TraceManager.
                if (_trace is null)
                {
                    TraceManager.Initialize(@"SOFTWARE\EVDEFEN\MFPM");
                    _trace = TraceManager.GetInstance(_traceFolder, "Device - Brother - " + _ipAddress);
                }
                return _trace;
            }
        }

        public Brother_8950(string ipAddress, string community, string traceFolder)
        {
            _ipAddress = ipAddress;
            _community = community;
            _traceFolder = traceFolder;
        }

        public TonerLevels GetTonerLevels()
        {
            TonerLevels tonerLevels = new TonerLevels();
            try
            {
                string result = Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.8");

                Trace.Write("Iniciando...");
                Trace.Write("_ipAddress = " + _ipAddress);
                // The mask keeps the community value out of the trace file.
                Trace.Write("_community = ***");
                Trace.Write("result = " + result);
            }
            catch (Exception ex)
            {
                Trace.Write("Erro: " + ex.ToString());
            }

            return tonerLevels;
        }
    }
}
