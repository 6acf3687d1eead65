using System;
using System.Collections.Generic;
using System.Threading;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Sharp device. The counter rule is chosen by the model name; other models, and a rule that
    /// fails or reads nothing, get the standard Printer-MIB counter.
    /// </summary>
    public class Sharp : Device
    {
        object _objModel;

        public Sharp()
        {
            Manufacturer = Enum_Manufacturers.Sharp;
        }

        private void LoadModel()
        {
            switch (Model.ToLower())
            {
                case "ar-m318":
                case "m318":
                    _objModel = new M318(IPAddress, Community);
                    break;
                case "ar-m450n":
                case "m450n":
                    _objModel = new M450N(IPAddress, Community);
                    break;
                case "ar-m700n":
                case "m700n":
                    _objModel = new M700N(IPAddress, Community);
                    break;
                case "mx-2010u":
                    _objModel = new MX2010U(IPAddress, Community);
                    break;
                case "mx-2310u":
                    _objModel = new MX2310U(IPAddress, Community);
                    break;
                case "mx-2700n":
                case "mx-2700":
                    _objModel = new MX2700(IPAddress, Community);
                    break;
                case "mx-m264n":
                    _objModel = new MXM264N(IPAddress, Community);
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
                counters = ((ISharpCounterBehavior)_objModel).GetCountersList();
            }
            catch (Exception e)
            {
                FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contadores específicos Sharp: " + e.Message;
            }
            if (counters == null || counters.Count == 0)
                return base.GetCountersList();
            _countersList = counters;
            return _countersList;
        }
    }
}
