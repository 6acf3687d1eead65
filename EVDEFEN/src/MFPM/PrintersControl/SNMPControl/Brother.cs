using System;
using System.Collections.Generic;
using System.Threading;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Brother printer. The model's rule (an IDeviceModel, BrotherDefault for a model without one)
    /// reads the counters and tells whether the model prints in colour; the models with a toner
    /// rule read their toners through it. The generic readings serve whatever a rule does not
    /// answer. The empty-toner alerts Collect_KSF reads (GetBrothertonerEmpty) are the generic ones.
    /// </summary>
    public class Brother : Device
    {
        IDeviceModel _objModel;

        public Brother()
        {
            Manufacturer = Enum_Manufacturers.Brother;
        }

        /// <summary>The rule of the model, chosen on first use.</summary>
        private IDeviceModel Rule
        {
            get
            {
                if (_objModel == null) LoadModel();
                return _objModel;
            }
        }

        /// <summary>
        /// Chooses the rule from the lower-cased model name; a model that names none gets
        /// BrotherDefault. A constructor failure leaves no rule and is added to FeedBack.
        /// </summary>
        private void LoadModel()
        {
            try
            {
                switch (Model.ToLower())
                {
                    case "ads-3600w":
                        _objModel = new ADS_3600W(IPAddress, Community, Trace);
                        break;
                    case "dcp-l5652dn":
                        _objModel = new DCP_L5652DN(IPAddress, Community, Trace);
                        break;
                    case "dcp-t720dw":
                        _objModel = new DCP_T720DW(IPAddress, Community, Trace);
                        break;
                    case "mfc-l8610cdw":
                    case "mfc-l8610cdw series":
                        _objModel = new MFC_L8610CDW(IPAddress, Community, Trace);
                        break;
                    case "mfc-l8850cdw":
                    case "mfc-l8850cdw series":
                        _objModel = new MFC_L8850(IPAddress, Community, Trace);
                        break;
                    case "mfc-l8900cdw":
                        _objModel = new MFC_L8900(IPAddress, Community, Trace);
                        break;
                    case "mfc-t4500dw":
                        _objModel = new MFC_T4500DW(IPAddress, Community, Trace);
                        break;
                    case "mfc-t810w":
                        _objModel = new MFC_T810W(IPAddress, Community, Trace);
                        break;
                    default:
                        _objModel = new BrotherDefault(IPAddress, Community, Trace);
                        break;
                }
            }
            catch (Exception e)
            {
                FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao construir a regra Brother. Descrição: " + e.Message;
                _objModel = null;
            }
        }

        /// <summary>
        /// The rule's counters; the generic ones when there is no rule, or it fails or returns
        /// none. The 8080 models also get the print and copy counters Brother_8080 separates.
        /// </summary>
        public override List<Counter> GetCountersList()
        {
            List<Counter> counters = null;
            try
            {
                if (Rule != null) counters = Rule.GetCountersList();
            }
            catch (Exception e)
            {
                FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os contadores específicos Brother. Descrição: " + e.Message;
            }
            if (counters == null || counters.Count == 0) counters = base.GetCountersList();
            if (Model.Contains("8080"))
            {
                int printMono = 0, printColor = 0, copyMono = 0, copyColor = 0, scanMono = 0, scanColor = 0;
                new Brother_8080(IPAddress, Community).GetSeparatedCounter(ref printMono, ref printColor, ref copyMono, ref copyColor, ref scanMono, ref scanColor);
                foreach (Counter separated in new[] { new Counter(CounterType.Print) { Mono = printMono, Color = printColor, Total = printMono + printColor }, new Counter(CounterType.Copy) { Mono = copyMono, Color = copyColor, Total = copyMono + copyColor } })
                {
                    if (separated.Total <= 0) continue;
                    counters.RemoveAll(c => c.Type == separated.Type);
                    counters.Add(separated);
                }
            }
            _countersList = counters;
            return counters;
        }

        /// <summary>
        /// The toner levels of the model's toner rule (read from its status page, or from its
        /// Brother OID); the generic levels when it has none, it fails, or its black level is not
        /// above 0 (a level it could not read).
        /// </summary>
        public override TonerLevels GetTonerLevels()
        {
            TonerLevels levels = null;
            string model = Model.ToLower();
            try
            {
                if (Rule is DCP_T720DW) levels = ((DCP_T720DW)Rule).GetTonerLevels();
                else if (Rule is MFC_L8610CDW) levels = ((MFC_L8610CDW)Rule).GetTonerLevels();
                else if (model.StartsWith("dcp-l2540dw"))
                    using (DCPL2540DW rule = new DCPL2540DW(IPAddress, Community, Trace)) levels = rule.GetTonerLevels();
                else if (model.StartsWith("dcp-l5512dn"))
                    using (DCPL5512DN rule = new DCPL5512DN(IPAddress, Community, Trace)) levels = rule.GetTonerLevels();
                else if (model.StartsWith("mfc-l5902dw"))
                    using (MFCL5902DW rule = new MFCL5902DW(IPAddress, Community, Trace)) levels = rule.GetTonerLevels();
                else if (model.Contains("8712")) levels = new Brother_8712(IPAddress, Community, TraceFolder).GetTonerLevels();
                else if (model.Contains("8950")) levels = new Brother_8950(IPAddress, Community, TraceFolder).GetTonerLevels();
            }
            catch (Exception e)
            {
                FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar os toners específicos Brother. Descrição: " + e.Message;
                levels = null;
            }
            if (levels == null || levels.LevelTonerBlack <= 0) return base.GetTonerLevels();
            _tonerLevels = levels;
            return levels;
        }

        /// <summary>Colour when the printer reports more than one colorant or its rule knows the model prints in colour.</summary>
        public override bool GetIsColor()
        {
            _isColor = base.GetIsColor() || (Rule != null && Rule.GetIsColor());
            return _isColor;
        }
    }
}
