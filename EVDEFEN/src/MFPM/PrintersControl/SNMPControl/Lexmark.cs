using System;
using System.Collections.Generic;
using System.Threading;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Lexmark device. The counter rule is chosen by the model name when the counters are read, so
    /// a device built with only IPAddress and Model set (the printer test does so) reads them too;
    /// other models, and a rule that fails or reads nothing, get the standard Printer-MIB counter.
    /// </summary>
    public class Lexmark : Device
    {
        object _objModel;

        public Lexmark()
        {
            Manufacturer = Enum_Manufacturers.Lexmark;
        }

        private void LoadModel()
        {
            switch (Model.ToLower())
            {
                case "c310dn":
                    _objModel = new LexmarkC310dn(IPAddress, IsColor, Community, Trace);
                    break;
                case "c510":
                    _objModel = new LexmarkC510(IPAddress);
                    break;
                case "c734":
                    _objModel = new LexmarkC734(IPAddress);
                    break;
                case "c736":
                    _objModel = new LexmarkC736(IPAddress);
                    break;
                case "c935":
                    _objModel = new LexmarkC935(IPAddress);
                    break;
                case "t644":
                    _objModel = new LexmarkT644(IPAddress);
                    break;
                case "t654":
                    _objModel = new LexmarkT654(IPAddress);
                    break;
                case "x422":
                    _objModel = new LexmarkX422(IPAddress);
                    break;
                case "x560n":
                    _objModel = new LexmarkX560n(IPAddress, Community);
                    break;
                case "x656de":
                    _objModel = new LexmarkX656de(IPAddress);
                    break;
                case "x790 series":
                case "x792de":
                case "x799dte":
                    _objModel = new LexmarkX790Series(IPAddress);
                    break;
                case "x850":
                    _objModel = new LexmarkX850(IPAddress);
                    break;
            }
        }

        public override List<Counter> GetCountersList()
        {
            if (_objModel == null) LoadModel();
            if (_objModel == null)
                return base.GetCountersList();
            List<Counter> counters = null;
            try
            {
                counters = ((ILexmarkCounterBehavior)_objModel).GetCountersList();
            }
            catch (Exception e)
            {
                FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contadores específicos Lexmark: " + e.Message;
            }
            if (counters == null || counters.Count == 0)
                return base.GetCountersList();
            _countersList = counters;
            return _countersList;
        }
    }
}
