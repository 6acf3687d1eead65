using System;
using System.Collections.Generic;
using System.Threading;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.RicohModelsRules;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Ricoh device. The counter rule (and the supply rule, when the same class reads supplies) is
    /// chosen by the model name; other models get the Ricoh generic counters ("general"), and a
    /// rule that fails or reads nothing falls back to the standard Printer-MIB readings.
    /// </summary>
    public class Ricoh : Device
    {
        object _objModel;

        public Ricoh()
        {
            Manufacturer = Enum_Manufacturers.Ricoh;
        }

        private void LoadModel()
        {
            try
            {
                switch (Model.ToLower())
                {
                    case "mp c2004ex":
                    case "mp c2004exsp":
                        _objModel = new CounterType37(IPAddress, IsColor, Community);
                        break;
                    case "sp 3710sf":
                    case "m 320f":
                        _objModel = new CounterType38(IPAddress, IsColor, Community);
                        break;
                    case "pro c7110x":
                        _objModel = new CounterType39(IPAddress, IsColor, Community);
                        break;
                    case "mp c306z":
                        _objModel = new CounterMPC306Z(IPAddress, IsColor, Community);
                        break;
                    case "mp c4504":
                        _objModel = new RicohMPC4504(IPAddress, IsColor, Community);
                        break;
                    case "mp c2503":
                        _objModel = new CounterMPC2503(IPAddress, IsColor, Community);
                        break;
                    case "mp c300":
                    case "aficio mp c300":
                        _objModel = new CounterMPC300(IPAddress, IsColor, Community, Trace);
                        break;
                    case "mp c3502":
                        _objModel = new CounterMPC3502(IPAddress, IsColor, Community, Trace);
                        break;
                    case "mp c4503":
                        _objModel = new CounterMPC4503(IPAddress, IsColor, Community);
                        break;
                    case "mp c6501":
                    case "aficio mp c6501":
                        _objModel = new CounterMPC6501(IPAddress, IsColor, Community);
                        break;
                    case "mp c6503":
                        _objModel = new CounterMPC6503(IPAddress, IsColor, Community);
                        break;
                    case "pro c751":
                        _objModel = new CounterProC751(IPAddress, IsColor, Community);
                        break;
                    case "mp c501":
                        _objModel = new RicohMPC501(IPAddress, IsColor, Community);
                        break;
                    default:
                        _objModel = new general(IPAddress, IsColor, Community);
                        break;
                }
            }
            catch (Exception e)
            {
                FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao construir a regra da Ricoh. Descrição: " + e.Message;
                _objModel = null;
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
                counters = ((IRicohCounterBehavior)_objModel).GetCountersList();
            }
            catch (Exception e)
            {
                FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contadores específicos Ricoh: " + e.Message;
            }
            if (counters == null || counters.Count == 0)
                return base.GetCountersList();
            _countersList = counters;
            return _countersList;
        }

        public override List<Supply> GetSuppliesList()
        {
            if (_objModel == null) LoadModel();
            IRicohSupplyBehavior rule = _objModel as IRicohSupplyBehavior;
            if (rule != null)
            {
                try
                {
                    List<Supply> supplies = rule.GetSuppliesList();
                    if (supplies != null && supplies.Count > 0)
                    {
                        _suppliesList = supplies;
                        return _suppliesList;
                    }
                }
                catch (Exception e)
                {
                    FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os suprimentos específicos Ricoh: " + e.Message;
                }
            }
            return base.GetSuppliesList();
        }
    }
}
