using System;
using System.Collections.Generic;
using System.Threading;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.ToshibaModelsRules;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Toshiba device. The e-STUDIO models with a rule read their counters from the TopAccess
    /// counter page (port 8080); other models, and a rule that fails or reads nothing, get the
    /// standard Printer-MIB counter.
    /// </summary>
    public class Toshiba : Device
    {
        object _objModel;

        public Toshiba()
        {
            Manufacturer = Enum_Manufacturers.Toshiba;
        }

        private void LoadModel()
        {
            switch (Model.ToLower())
            {
                case "e-studio165":
                case "e-studio 165":
                    _objModel = new ToshibaeStudio165(IPAddress, Community);
                    break;
                case "e-studio451c":
                case "e-studio 451c":
                    _objModel = new ToshibaeStudio451c(IPAddress, Community);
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
                counters = ((IToshibaCounterBehavior)_objModel).GetCountersList();
            }
            catch (Exception e)
            {
                FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contadores específicos Toshiba: " + e.Message;
            }
            if (counters == null || counters.Count == 0)
                return base.GetCountersList();
            _countersList = counters;
            return _countersList;
        }
    }
}
