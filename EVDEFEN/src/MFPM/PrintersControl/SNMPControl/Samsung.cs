using System;
using System.Collections.Generic;
using System.Threading;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.SamsungModelsRules;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Samsung printer. The counters and the supplies (and so the toner levels) come from the
    /// model's counter and supplies rules, chosen by the lower-cased model name; the generic
    /// readings serve the models without a rule, and a rule that fails or returns nothing.
    /// </summary>
    public class Samsung : Device
    {
        public Samsung()
        {
            Manufacturer = Enum_Manufacturers.Samsung;
        }

        public override List<Counter> GetCountersList()
        {
            ISamsungCounterBehavior rule = null;
            List<Counter> counters = null;
            try
            {
                switch (Model.ToLower())
                {
                    case "m4070 series":
                    case "m4070fr":
                        rule = new Samsung4070(IPAddress, Community);
                        break;
                    case "scx-6545 series":
                    case "scx-6545":
                    case "scx-6545n":
                        rule = new Samsung6545(IPAddress, Community);
                        break;
                    case "c3060 series":
                    case "c3060fr":
                        rule = new SamsungC3060FR(IPAddress, Community, Trace);
                        break;
                    case "k7600 series":
                    case "k7600":
                    case "k7600lx":
                        rule = new SamsungK7600LX(IPAddress, Community, Trace);
                        break;
                    case "x7500 series":
                    case "x7500":
                    case "x7500lx":
                        rule = new SamsungX7500LX(IPAddress, Community, Trace);
                        break;
                }
                if (rule != null) counters = rule.GetCountersList();
            }
            catch (Exception e)
            {
                FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contadores específicos Samsung. Descrição: " + e.Message;
            }
            if (counters == null || counters.Count == 0)
            {
                if (rule != null) FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contadores específicos Samsung.";
                counters = base.GetCountersList();
            }
            _countersList = counters;
            return counters;
        }

        public override List<Supply> GetSuppliesList()
        {
            ISamsungSuppliesBehavior rule = null;
            List<Supply> supplies = null;
            try
            {
                switch (Model.ToLower())
                {
                    case "m4070 series":
                    case "m4070fr":
                        rule = new Samsung4070(IPAddress, Community);
                        break;
                    case "clp-350 series":
                    case "clp-350":
                    case "clp-350n":
                        rule = new SamsungCLP350(IPAddress, Community);
                        break;
                    case "clp-610 series":
                    case "clp-610":
                    case "clp-610nd":
                        rule = new SamsungCLP610(IPAddress, Community);
                        break;
                    case "clx-3160 series":
                    case "clx-3160":
                    case "clx-3160fn":
                        rule = new SamsungCLX3160(IPAddress, Community);
                        break;
                }
                if (rule != null) supplies = rule.GetSuppliesList();
            }
            catch (Exception e)
            {
                FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os suprimentos específicos Samsung. Descrição: " + e.Message;
            }
            if (supplies == null || supplies.Count == 0)
            {
                if (rule != null) FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os suprimentos específicos Samsung.";
                supplies = base.GetSuppliesList();
            }
            _suppliesList = supplies;
            return supplies;
        }
    }
}
