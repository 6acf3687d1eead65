/*
 * Reads HP printer data over SNMP (model, status, counters, supplies, toner levels and serial
 * number) by overriding the generic Device methods. GetModel reads the model name, marks some
 * families as color and calls LoadModel, which stores a per-model rule object in _objModel.
 * GetStatus, GetCountersList and GetSuppliesList then use that object, either through direct casts
 * or through the IHPCounterBehavior and IHPSupplyBehavior interfaces. When no rule applies, or a
 * rule throws, they fall back to generic table reads. GetCountersList can replace _objModel with
 * its own name-based choice, so which object later calls see depends on call order. Most read
 * failures are caught and appended to FeedBack with the managed thread id, and most steps also
 * write to Trace files in the configured trace folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EVDEFEN.Commons.Core.EnumsControl;
using System.Text.RegularExpressions;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules;
using System.Threading;
using EVDEFEN.Commons.SettingsMFPM;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Device subclass for the HP manufacturer. It keeps one rule object per instance and caches
    /// the supply list that toner levels are built from.
    /// </summary>
    public class HP : Device
    {
        /// <summary>
        /// When true, GetSuppliesList copies each supply's raw Level into Percent as its last
        /// per-supply step. The constructor sets it to false and nothing here changes it.
        /// </summary>
        bool _statusSupplyIsOIDLevel;
        /// <summary>
        /// Holds the per-model rule object built by LoadModel or GetCountersList. Its concrete type
        /// varies with the model, so every use casts it to a rule class or to a rule interface.
        /// Null means no model-specific rule is used.
        /// </summary>
        object _objModel;
        List<Counter> _cList;
        /// <summary>
        /// Supplies loaded on the first GetTonerLevels call and reused by every later call. Toner
        /// levels from this instance are therefore not refreshed after the first read.
        /// </summary>
        List<Supply> _sList;

        public HP()
            : base()
        {
            _statusSupplyIsOIDLevel = false;
            // Only the manufacturer is fixed here. Color support is decided later in GetModel from
            // the model name.
            Manufacturer = Enum_Manufacturers.HP;
        }

        /// <summary>
        /// Builds a fresh TonerLevels on each call from the cached supply list, copying Percent for
        /// black, cyan, magenta and yellow supplies. Supplies of any other colorant are ignored. If
        /// two supplies share a colorant, the later one in the list wins. A colorant with no supply
        /// keeps whatever default TonerLevels gives it.
        /// </summary>
        public override TonerLevels GetTonerLevels()
        {
            _tonerLevels = new TonerLevels();
            // GetSuppliesList runs only once per instance. Its result also lands in _suppliesList,
            // because that method stores the list it returns.
            if (_sList == null)
            {
                this._sList = GetSuppliesList();
            }
            foreach (Supply supply in this._sList)
            {
                if (supply.ColorantValue == Enum_TonerTypes.BLACK)
                {
                    _tonerLevels.LevelTonerBlack = supply.Percent;
                    continue;
                }
                else if (supply.ColorantValue == Enum_TonerTypes.CIAN)
                {
                    _tonerLevels.LevelTonerCyan = supply.Percent;
                    continue;
                }
                else if (supply.ColorantValue == Enum_TonerTypes.MAGENTA)
                {
                    _tonerLevels.LevelTonerMagenta = supply.Percent;
                    continue;
                }
                else if (supply.ColorantValue == Enum_TonerTypes.YELLOW)
                {
                    _tonerLevels.LevelTonerYellow = supply.Percent;
                    continue;
                }
            }
            return _tonerLevels;
        }

        /// <summary>
        /// Reads the base model name and sets _isColor when the name contains officejet, deskjet or
        /// m451dw, ignoring case. It then builds the rule object. _isColor must be set before
        /// LoadModel runs, because some rule constructors receive it and would otherwise see the
        /// old value.
        /// </summary>
        public override string GetModel()
        {
            Model = base.GetModel();
            Trace.Write("modelo da HP:" + Model);
            if (Model.ToLower().Contains("officejet") || Model.ToLower().Contains("deskjet") || Model.ToLower().Contains("m451dw"))
            {
                Trace.Write("sim, é true");
                _isColor = true;
            }
            else
            {
                Trace.Write("não, porque é:" + Model);
            }
            // A blank base name triggers a second read from an HP-specific OID. The color test
            // above used the blank base name, so a model found only through this fallback is never
            // marked color here.
            if (Model.Trim().Length > 0)
            {
                this.Model = Model;
                this.LoadModel();
            }
            else
            {
                this.Model = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.1.3.2.0");
                // The first two characters of the fallback reply are dropped when it is longer
                // than two. For example, a 12-character reply keeps its last 10; a reply of two
                // characters or fewer is kept whole.
                if (this.Model.Length > 2)
                    this.Model = this.Model.Substring(2);
                this.Model = Model;
                this.LoadModel();
            }
            return this.Model;
        }

        /// <summary>
        /// Reports an alert level and a status text. The host status OID sets the first level, then
        /// the rule object for the model may override that level and supply the text. The supply
        /// level and text are also stored in _nivel and _status for later use.
        /// </summary>
        public override void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
            Settings_MFPM _objSettings = Settings_MFPM.Instance;
            // The trace file name includes the model, so each model writes its status log to its
            // own trace.
            Trace _objTraceBenchmark = new Trace(_objSettings.TraceFolder, Model + "_GetStatus");

            _objTraceBenchmark.Write("[Início]");
            string statusSupply = string.Empty;
            status = string.Empty;
            nivel = Enum_AlertsLevels.BLACK;
            // A reply of "2" gives YELLOW and "5" gives RED. Any other reply, including an empty
            // one, keeps the BLACK set just above.
            string pstatus = Snmp.ReadOID(this.IPAddress, this.Community, ".1.3.6.1.2.1.25.3.2.1.5.1");
            if (pstatus == "2")
            {
                nivel = Enum_AlertsLevels.YELLOW;
            }
            else if (pstatus == "5")
            {
                nivel = Enum_AlertsLevels.RED;
            }
            Enum_AlertsLevels statusSupplyEnum = Enum_AlertsLevels.BLACK;
            string feedbackSupply = string.Empty;
            // Matching uses the upper-cased full name, so names must match exactly: "OfficeJet Pro
            // 8600" matches, but "HP OfficeJet Pro 8600" falls to default. The casts expect
            // _objModel to already hold the class that LoadModel builds for that name. For the
            // M476nw names, only GetCountersList builds it, so GetModel, and for those names
            // GetCountersList, must run before GetStatus.
            switch (Model.ToUpper())
            {
                case "OFFICEJET PRO X476DW":
                case "OFFICEJET PRO 9010":
                case "OFFICEJET PRO 9020":
                case "OFFICEJET 6500":
                case "OFFICEJET PRO 8620":
                case "LASERJET MFP M476NW":
                case "COLOR LASERJET MFP M476NW":
                    ((HPOfficeJetProX476)_objModel).GetStatus(ref statusSupplyEnum, ref feedbackSupply);
                    nivel = statusSupplyEnum;
                    break;

                case "OFFICEJET PRO X451DW":
                    ((HPOfficeJetProX476)_objModel).GetStatus(ref statusSupplyEnum, ref feedbackSupply);
                    nivel = statusSupplyEnum;
                    break;
                case "OFFICEJET PRO 8600":
                case "OFFICEJET PRO 6970":
                case "OFFICEJET 6970":
                    ((HPOfficeJetPro8600)_objModel).GetStatus(ref statusSupplyEnum, ref feedbackSupply);
                    nivel = statusSupplyEnum;
                    break;

                case "OFFICEJET PRO 7110":
                case "OFFICEJET 7110":
                    ((HPOfficeJetPro8600)_objModel).GetStatus(ref statusSupplyEnum, ref feedbackSupply);
                    nivel = statusSupplyEnum;
                    break;

                case "DESKJET 5520":
                case "DESKJET 3630":
                    ((HPDeskjet5520)_objModel).GetStatus(ref statusSupplyEnum, ref feedbackSupply);
                    nivel = statusSupplyEnum;
                    break;

                case "LASERJET PRO MFP M127FN":
                    // For this model the rule object is only replaced and no status is read from
                    // it. nivel therefore keeps the host-status level and the status text stays
                    // empty.
                    this._objModel = new HPOfficeJetProM127(IPAddress);
                    break;
                case "PAGEWIDE PRO 477DW":
                    ((HPPageWidePro477dw)this._objModel).GetStatus(ref statusSupplyEnum, ref feedbackSupply);
                    nivel = statusSupplyEnum;
                    break;
                default:
                    // On the default path the generic Device status fills the supply level and
                    // text. nivel is not assigned here, so it keeps the host-status value.
                    base.GetStatus(ref statusSupplyEnum, ref feedbackSupply);
                    break;
            }

            _objTraceBenchmark.Write("[status2]: " + feedbackSupply);
            status = feedbackSupply;

            _objTraceBenchmark.Write("[Nível]: " + nivel.ToString());
            // _nivel always takes the supply level, even where nivel kept the host-status value.
            // On the default and M127fn paths the two can therefore differ.
            this._nivel = statusSupplyEnum;
            this._status = feedbackSupply;
        }

        /// <summary>
        /// Picks the rule class by exact match on the lower-cased model name; many names share one
        /// class. A name that is not listed leaves _objModel unchanged, so an object from an
        /// earlier call can stay in place.
        /// </summary>
        private void LoadModel()
        {
            try
            {
                Settings_MFPM _objSettings = Settings_MFPM.Instance;
                Trace _objTraceBenchmark = new Trace(_objSettings.TraceFolder, "TesteModelo");
                _objTraceBenchmark.Write("Modelo: "+ this.Model.ToLower());
                // For example, "LaserJet 9000dn" lower-cases to "laserjet 9000dn" and gets
                // HPOfficeJetProL7680, while a name with an extra prefix or suffix matches
                // nothing.
                switch (this.Model.ToLower())
                {
                    case "officejet 7612":
                        this._objModel = new HPOfficeJet7612WideFormat(IPAddress);
                        break;
                    case "laserjet 400":
                    case "laserjet 400 mfp m425dn":
                    case "hp laserjet 400 m401n":
                    case "hp laserjet 400 colormfp m475dn":
                    case "hp color laserjet m553":
                        // This class also receives IsColor, which GetModel set before calling
                        // here.
                        this._objModel = new HPLaserJetPro400MfpM425dn(IPAddress, _objTraceBenchmark, this.IsColor);
                        break;
                    case "laser mfp 432fdn":
                        this._objModel = new HPLaserMFP432fdn(IPAddress, Community);
                        break;
                    case "laserjet pro mfp m127fn":
                    case "serJet Pro MFP M127fn":
                        this._objModel = new HPOfficeJetProM127(this.IPAddress);
                        break;
                    case "officejet pro x476dw mfp":
                    case "officejet pro x476dw":
                    case "officejet pro 9010":
                    case "officejet pro 9020":
                    case "officejet 6500":
                    case "officejet pro 8620":
                    case "officejet pro x451dw":
                        // The same tracer created above is handed to this rule, so its messages go
                        // to the "TesteModelo" trace.
                        this._objModel = new HPOfficeJetProX476(IPAddress, _objTraceBenchmark);
                        break;
                    case "pagewide pro 477dw":
                        this._objModel = new HPPageWidePro477dw(IPAddress, _objTraceBenchmark);
                        break;
                    case "hp officejet pro 8210":
                    case "hp officejet pro 8720":
                    case "officejet pro 8100":
                    case "officejet pro 8600":
                    case "officejet pro 8610":
                    case "officejet pro 7612":
                    case "officejet pro 7510":
                    case "officejet pro 6830":
                    case "officejet pro 7740":
                    case "officejet pro 7110":
                    case "officejet pro 6970":
                    case "officejet pro 8210":
                    case "officejet pro 8710":
                    case "officejet pro 8720":
                    case "officejet 8100":
                    case "officejet 8600":
                    case "officejet 8610":
                    case "officejet 7510":
                    case "officejet 6830":
                    case "officejet 7740":
                    case "officejet 7110":
                    case "officejet 6970":
                    case "officejet 8210":
                    case "officejet 8720":
                    case "officejet 7610":
                    case "officejet pro 251dw":
                    case "officejet pro 276dw":
                    case "officejet pro 7740 wide format all-in-one":
                        this._objModel = new HPOfficeJetPro8600(IPAddress, _objTraceBenchmark);
                        break;
                    case "deskjet 5520":
                    case "deskjet 3630":
                        this._objModel = new HPDeskjet5520(IPAddress, _objTraceBenchmark);
                        break;
                    case "officejet pro 8500":
                        this._objModel = new HPOfficeJetPro8500(IPAddress);
                        break;
                    case "officejet pro k5400":
                    case "officejet pro k5400n":
                    case "officejet pro k5400dn":
                    case "officejet pro k5400dtn":
                        this._objModel = new HPOfficeJetProK5400(IPAddress, Community);
                        break;
                    case "officejet pro l7680":
                    case "laserjet 9000":
                    case "laserjet 9000dn":
                    case "laserjet 9000hns":
                    case "laserjet 9000n":
                        this._objModel = new HPOfficeJetProL7680(IPAddress);
                        break;
                    case "laserjet 9040":
                    case "laserjet 9040n":
                    case "laserjet 9040dn":
                        this._objModel = new HPLaserJet9040(IPAddress, Community);
                        break;
                    case "cm8060":
                        this._objModel = new HPCM8060Color(IPAddress);
                        break;
                    case "color laserjet cp6015":
                    case "color laserjet cp6015de":
                    case "color laserjet cp6015dn":
                    case "color laserjet cp6015n":
                    case "color laserjet cp6015x":
                    case "color laserjet cp6015xh":
                        this._objModel = new HPColorLaserJetCP6015(IPAddress);
                        break;
                    case "laserjet 1300":
                    case "laserjet 1300n":
                    case "laserjet 1300xi":
                        this._objModel = new HPLaserJet1300n(IPAddress, Community);
                        break;
                    case "laserjet 1320":
                    case "laserjet 1320n":
                    case "laserjet 1320nw":
                    case "laserjet 1320tn":
                        this._objModel = new HPLaserJet1320n(IPAddress, Community);
                        break;
                    case "laserjet m2727nf":
                    case "laserjet m2727nfs":
                    case "laserjet m1522n":
                        this._objModel = new HPLaserJet2727(IPAddress, Community);
                        break;
                    case "laserjet m3035":
                    case "laserjet m3035xs":
                        this._objModel = new HPLaserJetM3035(IPAddress, Community);
                        break;
                    case "laserjet m5035":
                    case "laserjet m5035xs":
                    case "color laserjet cp3505":
                    case "color laserjet 4730":
                    case "color laserjet 4730x":
                    case "color laserjet 4730xm":
                    case "color laserjet cm4730":
                    case "color laserjet cm4730f":
                    case "color laserjet cm4730fm":
                    case "color laserjet cm4730fsk":
                    case "color laserjet flow e78635":
                        this._objModel = new HPLaserJetCM4730(IPAddress, Community);
                        break;
                    case "designjet z3200ps":
                    case "designjet z3200":
                    case "designjet t620":
                    case "designjet t1200":
                        this._objModel = new DesignJetZ3200(IPAddress, Community);
                        break;
                    case "designjet z6100ps":
                        this._objModel = new DesignJetZ6100(IPAddress, Community);
                        break;
                    case "designjet l25500":
                        this._objModel = new DesignJetL25500(IPAddress, Community);
                        break;
                    case "designjet t770":
                    case "designjet z5200":
                        this._objModel = new DesignJetZ3200(IPAddress, Community);
                        break;
                    case "designjet 4520ps":
                        this._objModel = new DesignJet4520ps(IPAddress, Community);
                        break;
                    case "designjet t1100ps":
                    case "designjet z2100":
                        this._objModel = new DesignJetZ3200(IPAddress, Community);
                        break;
                    case "laserjet 4100":
                        this._objModel = new HPLaserJet4100(IPAddress, Community);
                        break;
                    case "color laserjet cm2320":
                    case "color laserjet cm2320nf":
                        this._objModel = new HPColorLaserJetCM2320(IPAddress, Community);
                        break;
                    case "officejet pro 8000":
                        this._objModel = new HPOfficejetPro8000(IPAddress, Community);
                        break;
                    case "color laserjet 2600n":
                        this._objModel = new HPLaserJet2600n(IPAddress, Community);
                        break;
                    case "laserjet p2015":
                        this._objModel = new HPLaserJetP2015(IPAddress, Community);
                        break;
                    case "hp laserjet 400 color m451dw":
                    case "laserjet 400 color m451dw":
                    case "hp color laserjet pro mfp m479fdw":
                    case "color laserjet pro mfp m479fdw":
                    case "color laserjet pro m454dw":
                        _objTraceBenchmark.Write("Modelo do case do loadModel: " + this.Model.ToLower());
                        // _isColor was set by GetModel, which already treats any name containing
                        // m451dw as color.
                        this._objModel = new HPLaserJet400colorM451dw(IPAddress, Community, this._isColor);
                        break;
                }
            }
            catch (Exception e)
            {
                // If a rule constructor throws, _objModel is cleared so later methods take their
                // generic paths. The message is appended to FeedBack with the thread id and is not
                // rethrown.
                this.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao construir clase de customização. Descrição: " + e.Message;
                _objModel = null;
            }
        }

        /// <summary>
        /// Maps the model name to a counter rule, builds a new rule object for it (replacing
        /// _objModel) and reads counters through IHPCounterBehavior. Names with no rule, and any
        /// failure in the rule, fall back to GetCountersListDefault. The result is also stored in
        /// CountersList.
        /// </summary>
        public override List<Counter> GetCountersList()
        {
            Settings_MFPM _objSettings = Settings_MFPM.Instance;
            Trace _objTraceBenchmark = new Trace(_objSettings.TraceFolder, "CountersList");
            this.CountersList = new List<Counter>();
            _objTraceBenchmark.Write("[INÍCIO]");
            string printerType = "";
            // Without a rule object the name is reduced to a family keyword, and the order of
            // tests matters. "color laserjet" is tested before "mfp", and "mfp" before "laserjet".
            // So "Color LaserJet MFP M476nw" becomes "color laserjet", while "LaserJet MFP M3035"
            // becomes "mfp".
            if (this._objModel == null) //se não uma classe de modelo
            {
                if (this.Model.ToLower().Contains("color laserjet"))
                    printerType = "color laserjet";
                else if (this.Model.ToLower().Contains("mfp"))
                    printerType = "mfp";
                else if (this.Model.ToLower().Contains("laserjet"))
                    printerType = "laserjet";
                else if (this.Model.ToLower().Equals("officejet 7612"))
                    printerType = "officejet 7612";
                else if (this.Model.ToLower().Contains("hpofficejetprox476"))
                    printerType = "officejet pro x476dw";
                else if (this.Model.ToLower().Contains("officejet"))
                    printerType = "officejet";
                else if (this.Model.ToLower().Contains("designjet"))
                    printerType = "designjet";
                else
                    printerType = "other";
                _objTraceBenchmark.Write("[printerType]: " + printerType);
            }
            else //se sim carregar a classe do modelo
            {
                // With a rule object the full lower-cased name is used as the key. A model that
                // LoadModel handles but that is not listed below, such as "laserjet 9040",
                // therefore goes to the default counters.
                printerType = this.Model.ToLower();
            }
            //Casos especiais
            if(this.Model.ToLower()=="designjet t830" || this.Model.ToLower()== "designjet t830 mfp")
            {
                // Both T830 spellings are forced to one key after the branches above. Without this
                // step, the family test would turn the name into "designjet" and select
                // DesignJetZ3200.
                printerType = "designjet t830";
                _objTraceBenchmark.Write("Atribuiu t830 no designjet: " + printerType);
            }
                
            _objTraceBenchmark.Write("O modelo da impressora é: " + printerType);
            // Every listed case replaces _objModel. Any rule object from LoadModel is discarded,
            // and later GetStatus and GetSuppliesList calls use this new one.
            switch (printerType.ToLower())
            {
                case "color laserjet":
                case "color laserjet flow e78635":
                case "color laserjet pro mfp 4303":
                    _objTraceBenchmark.Write("entrou na regra da m4730");
                    // The "color laserjet" family and the plain "laserjet" family use the same
                    // class, and both pass _isColor.
                    this._objModel = new HPLaserJetCM4730(IPAddress, Community, this._isColor);
                    break;
                case "mfp":
                    this._objModel = new HPLaserJetM3035(IPAddress, Community);
                    break;
                case "laserjet":
                    this._objModel = new HPLaserJetCM4730(IPAddress, Community, this._isColor);
                    break;
                case "laserjet 500":
                case "laserjet mfp m476nw":
                case "color laserjet mfp m476nw":
                    this._objModel = new HPOfficeJetProX476(IPAddress, _objTraceBenchmark);
                    break;
                case "officejet 7612":
                case "officejet 7610":
                    this._objModel = new HPOfficeJet7612WideFormat(IPAddress);
                    break;
                case "officejet 6500":
                    this._objModel = new HPOfficeJet6500(IPAddress, _objTraceBenchmark);
                    break;
                case "officejet pro k5400":
                    this._objModel = new HPOfficeJetProK5400(IPAddress, Community);
                    break;
                case "laserjet pro mfp m127fn":
                    this._objModel = new HPOfficeJetProM127(IPAddress);
                    break;
                case "officejet pro 251dw":
                case "officejet pro 276dw":
                    this._objModel = new HPOfficeJetPro8600(IPAddress, _objTraceBenchmark);
                    break;
                case "deskjet 5520":
                case "deskjet 3630":
                    this._objModel = new HPDeskjet5520(IPAddress, _objTraceBenchmark);
                    break;
                case "officejet pro x476dw":
                case "officejet pro 9010":
                case "officejet pro 9020":
                case "officejet pro 8620":
                    this._objModel = new HPOfficeJetProX476(IPAddress, _objTraceBenchmark);
                    break;
                case "officejet pro 8710":
                case "officejet pro 8610":
                case "officejet pro 7720":
                case "officejet pro 8720":
                case "officejet pro 8600":
                case "officejet pro 7740":
                case "officejet pro 6970":
                case "officejet pro 6830":
                case "officejet pro 7110":
                case "officejet pro 7740 wide format all-in-one":
                case "officejet 6970":
                case "officejet 6830":
                case "officejet 7110":
                    this._objModel = new HPOfficeJetPro8600(IPAddress, _objTraceBenchmark);
                    break;
                case "pagewide pro 477dw":
                case "pagewide pro 477dw mfp":
                    this._objModel = new HPPageWidePro477dw(IPAddress, _objTraceBenchmark);
                    break;
                case "designjet":
                    this._objModel = new DesignJetZ3200(IPAddress, Community);
                    break;
                case "laser mfp 432fdn":
                    this._objModel = new HPLaserMFP432fdn(IPAddress, Community);
                    break;
                case "color laserjet flow e78330":
                case "hp color laserjet flow e78330":
                case "??hp color laserjet flow e78330":
                    _objTraceBenchmark.Write("entrou na regra da e78330");
                    this._objModel = new HPColorLaserJetFlowE78330(IPAddress, Community);
                    break;
                case "designjet t830":
                case "hp designjet t830 mfp":
                case "hpdesignjett830mfp":
                case "??hp designjet t830 mfp":
                    this._objModel = new HPDesignJetT830MFP(IPAddress, Community);
                    break;
                case "hp laserjet 400 color m451dw":
                case "laserjet 400 color m451dw":
                case "hp color laserjet pro mfp m479fdw":
                case "color laserjet pro mfp m479fdw":
                case "color laserjet pro m454dw":
                    _objTraceBenchmark.Write("Modelo do case do getCounterList:" + printerType);
                    this._objModel = new HPLaserJet400colorM451dw(IPAddress, Community, this._isColor);
                    break;
                case "laserjet pro mfp m428fdw":
                    this._objModel = new HPLaserJetProMFPM428FDW(IPAddress, Community);
                    break;
                default://nesse caso ele seguirá com o standard
                    _objTraceBenchmark.Write("Não reconheceu o modelo e está utilizando o padrão");
                    // This path returns before the try block, so _objModel is left as it was and
                    // no interface cast happens.
                    this.CountersList = this.GetCountersListDefault();
                    return this.CountersList;
            }

            try
            {
                Trace.Write("Obtendo dados de contadores");
                // The cast requires every class created in the switch to implement
                // IHPCounterBehavior. On failure, the error is logged and the standard counters
                // are read instead.
                this.CountersList = ((IHPCounterBehavior)this._objModel).GetCountersList();
                // Each counter's Mono, Color, Total, Type and read time are written between
                // markers so a single read can be checked in the trace.
                _objTraceBenchmark.Write("[LISTA COUNTER]");
                foreach (Counter c in this.CountersList)
                {
                    _objTraceBenchmark.Write("[..]");
                    _objTraceBenchmark.Write("[c.Mono]: " + c.Mono);
                    _objTraceBenchmark.Write("[c.Color]: " + c.Color);
                    _objTraceBenchmark.Write("[c.Total]: " + c.Total);
                    _objTraceBenchmark.Write("[c.Type]: " + c.Type);
                    _objTraceBenchmark.Write("[c.DateTimeRead]: " + c.DateTimeRead);
                    _objTraceBenchmark.Write("[/..]");
                }
                _objTraceBenchmark.Write("[/LISTA COUNTER]");
                return this.CountersList;
            }
            catch (Exception e)
            {
                StringBuilder _builder = new StringBuilder();
                // Any failure from the rule is turned into a fallback: the message and stack trace
                // go to Trace and FeedBack, and the standard counters replace the result.
                _builder.AppendLine("\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contadores customisados. Buscar entao os padroes.");
                _builder.AppendLine(e.Message);
                _builder.AppendLine(e.StackTrace);
                Trace.Write(_builder.ToString());
                this.FeedBack += _builder.ToString();
                Trace.Write("Bucando o modelo padrão");
                this.CountersList = this.GetCountersListDefault();
                return this.CountersList;
            }
        }

        /// <summary>
        /// Only the two Business Inkjet names have a serial rule. The local variable shadows the
        /// _objModel field, so the field is not touched. Every other name uses
        /// GetSerialNumberDefault. The result is also stored in _serialNumber.
        /// </summary>
        public override string GetSerialNumber()
        {
            IHPSerialBehavior _objModel = null;
            this._serialNumber = "";
            switch (Model.ToLower())
            {
                case "business inkjet 2300":
                    _objModel = new BusinessInkjet2300(IPAddress, Community);
                    break;
                case "business inkjet 1200":
                    _objModel = new BusinessInkjet1200();
                    break;
            }
            if (_objModel != null)
            {
                this._serialNumber = _objModel.GetSerialNumber();
                return this._serialNumber;
            }
            else
            {
                this._serialNumber = this.GetSerialNumberDefault();
                return this._serialNumber;
            }
        }

        /// <summary>
        /// Reads the Printer MIB serial and cleans it with ClearSerialNumber. If nothing but spaces
        /// is left, it reads an HP-specific OID instead and drops the first two characters when the
        /// reply is longer than two.
        /// </summary>
        string GetSerialNumberDefault()
        {
            string valor;
            valor = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
            valor = this.ClearSerialNumber(valor);
            if (valor.Replace(" ", "").Length == 0)
            {
                valor = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.1.3.3.0");
                if (valor.Length > 2)
                    valor = valor.Substring(2);
            }
            // A value made only of x characters, ignoring case and surrounding spaces, is
            // discarded. For example, " XXXXXX " becomes "xxxxxx", which is empty once the x's are
            // removed. An empty value passes the same test, so it also gets this message and
            // returns "".
            if (valor.Trim().ToLower().Replace("x", "").Length == 0)
            {
                this.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Serial desta impressora todo igual a xxxxx, este valor será descartado.";
                valor = "";
            }
            else
                this.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Serial desta impressora: " + valor;
            return valor;
        }

        /// <summary>
        /// Returns the rule object's supply list when it is not empty. Otherwise it walks the
        /// Printer MIB supplies table entry by entry and derives colorant, capacity, level and
        /// percent for each entry. It then adds serials and finally sets part numbers and fixed
        /// capacities. The list is also kept in _suppliesList.
        /// </summary>
        public override List<Supply> GetSuppliesList()
        {
            _suppliesList = new List<Supply>();
            if(this._objModel != null)
            {
                try
                {
                    this._suppliesList = ((IHPSupplyBehavior)this._objModel).GetSuppliesList();
                    // An empty rule list, or any exception including a failed cast, falls through
                    // to the generic reads below.
                    if (this._suppliesList.Count > 0)
                        return this._suppliesList;
                }
                catch (Exception e)
                {
                    this.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os suprimentos customizados. Buscar de forma padrão. Descrição: " + e.Message;
                }
            }
            // Prefixes into the Printer MIB marker supplies and colorant tables. Each read appends
            // a 1-based entry index.
            string pDescription = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            string pColorantType = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            string pColorantValue = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            string pMaxLevel = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            string pCurrentLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string pTypeSupply = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string pUnitSupply = ".1.3.6.1.2.1.43.11.1.1.7.1.";
            int i = 1;

            // Entries are counted by reading descriptions at 1, 2, 3 and so on until a read throws
            // or returns an empty string. That count fixes the list size for every loop that
            // follows.
            while (true)
            {
                Supply supply = new Supply();
                try
                {
                    supply.Description = Snmp.ReadOID(IPAddress, Community, pDescription + i.ToString());
                    // Some characters in the reply are replaced before the description is stored,
                    // so the later colour and part-number checks see the replaced text.
                    supply.Description = supply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }
                if (supply.Description.Length == 0)
                {
                    break;
                }
                this._suppliesList.Add(supply);
                i++;
            }

            for (int x = 0; x < this._suppliesList.Count; x++)
            {
                Supply supply = this._suppliesList[x];
                try
                {
                    // List position x maps to table index x+1. A reply that does not parse as an
                    // integer gives colorant index 0.
                    supply.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, pColorantType + Convert.ToString(x + 1)));
                }
                catch
                {
                    supply.ColorantIndex = 0;
                }
            }

            for (int x = 0; x < this._suppliesList.Count; x++)
            {
                Supply supply = this._suppliesList[x];
                try
                {
                    // Index 0 means there is no colorant entry, so the colour is guessed from the
                    // description. The checks run in the order black, cyan, yellow, magenta; for
                    // example, "Black Cartridge" gives BLACK, and a description naming no colour
                    // gives UNKNOWN.
                    if (supply.ColorantIndex == 0)
                    {
                        if (supply.Description.ToLower().IndexOf("black") > -1)
                            supply.ColorantValue = Enum_TonerTypes.BLACK;
                        else if (supply.Description.ToLower().IndexOf("cyan") > -1)
                            supply.ColorantValue = Enum_TonerTypes.CIAN;
                        else if (supply.Description.ToLower().IndexOf("yellow") > -1)
                            supply.ColorantValue = Enum_TonerTypes.YELLOW;
                        else if (supply.Description.ToLower().IndexOf("magenta") > -1)
                            supply.ColorantValue = Enum_TonerTypes.MAGENTA;
                        else
                            supply.ColorantValue = Enum_TonerTypes.UNKNOWN;
                    }
                    else
                    {
                        // Otherwise the colorant table is read at the given index and matched in
                        // the order yellow, magenta, cian or cyan, black. A value matching none
                        // leaves ColorantValue as it was, while a failed read sets UNKNOWN.
                        string value = Snmp.ReadOID(IPAddress, Community, pColorantValue + supply.ColorantIndex.ToString());
                        if (value.ToLower().IndexOf("yellow") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.YELLOW;
                        }
                        else if (value.ToLower().IndexOf("magenta") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.MAGENTA;
                        }
                        else if (value.ToLower().IndexOf("cian") > -1 || value.ToLower().IndexOf("cyan") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.CIAN;
                        }
                        else if (value.ToLower().IndexOf("black") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.BLACK;
                        }
                    }
                }
                catch
                {
                    supply.ColorantValue = Enum_TonerTypes.UNKNOWN;
                }
            }

            for (int x = 0; x < this._suppliesList.Count; x++)
            {
                Supply supply = this._suppliesList[x];
                try
                {
                    // If the MaxCapacity or Unit read fails, MaxCapacity becomes -999. Unit is
                    // read after MaxCapacity, so a failed MaxCapacity read also leaves Unit unread
                    // for the level handling below.
                    supply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, pMaxLevel + Convert.ToString(x + 1)));
                    supply.Unit = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, pUnitSupply + Convert.ToString(x + 1)));//percent=13
                    // Unit 13 scales the capacity by 2.5 and rounds, so 40 becomes 100. Unit 19
                    // replaces the capacity with -2, and its percent is taken straight from Level
                    // further down.
                    if(supply.Unit == 13)//Se percentual mutiplicar por 2.5
                    {
                        try
                        {
                            Double percentual = Convert.ToDouble(supply.MaxCapacity) * 2.5;
                            supply.MaxCapacity = Convert.ToInt32(percentual); 
                        }
                        catch { }
                    }else if(supply.Unit == 19){ //19 >> Dependendo do modelo >> Melhorias solução sem multiplicar por 2.5)
                        supply.MaxCapacity = -2;
                    }
                }
                catch
                {
                    supply.MaxCapacity = -999;//não identificou o nível máximo
                }
                try
                {
                    // A failed Type read defaults the type to 2.
                    supply.Type = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, pTypeSupply + Convert.ToString(x + 1)));
                }
                catch
                {
                    supply.Type = 2;
                }
                try
                {
                    supply.Level = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, pCurrentLevel + Convert.ToString(x + 1)));
                    // For unit 13 the level gets the same 2.5 factor, so 30 becomes 75, which
                    // keeps level and capacity on one scale.
                    if(supply.Unit == 13)//Se percentual mutiplicar por 2.5
                    {
                        try
                        {
                            Double percentual = Convert.ToDouble(supply.Level) * 2.5;
                            supply.Level = Convert.ToInt32(percentual);
                        }
                        catch { }
                    }else if(supply.Unit == 15){ //15 > não é um percentual
                        // For unit 15 the capacity is multiplied by 4 for black, or by 7 for cyan,
                        // yellow or magenta. The level then becomes level × new capacity / 100 in
                        // integer arithmetic. For example, black with capacity 100 and level 50
                        // becomes 400 and 200. A description naming no colour is left unscaled.
                        if (supply.Description.ToLower().IndexOf("black") > -1)
                        {
                            supply.MaxCapacity = supply.MaxCapacity * 4;
                            supply.Level = supply.Level * supply.MaxCapacity / 100;
                        }
                        else if (supply.Description.ToLower().IndexOf("cyan") > -1)
                        {
                            supply.MaxCapacity = supply.MaxCapacity * 7;
                            supply.Level = supply.Level * supply.MaxCapacity / 100;
                        }
                        else if (supply.Description.ToLower().IndexOf("yellow") > -1)
                        {
                            supply.MaxCapacity = supply.MaxCapacity * 7;
                            supply.Level = supply.Level * supply.MaxCapacity / 100;
                        }
                        else if (supply.Description.ToLower().IndexOf("magenta") > -1)
                        {
                            supply.MaxCapacity = supply.MaxCapacity * 7;
                            supply.Level = supply.Level * supply.MaxCapacity / 100;
                        }
                    }else if(supply.Unit == 18){ //18 > Solução para alguns caso que retorna o total em milipolegadas
                        // For unit 18, both capacity and level are divided by 2612.464 and
                        // rounded. For example, 261246 becomes 100, and any value under 1306
                        // becomes 0.
                        double valuelevel = Convert.ToDouble(supply.MaxCapacity) / 2612.464;
                        supply.MaxCapacity = Convert.ToInt32(valuelevel);
                        valuelevel = Convert.ToDouble(supply.Level) / 2612.464;
                        supply.Level = Convert.ToInt32(valuelevel);
                    }

                }
                catch
                {
                    // Any failure while reading or scaling the level sets Level to -999, which
                    // CalcStatusSupply then receives like any other value.
                    supply.Level = -999;
                }

                //fazer cálculo para tipo 19 >> Percentual calculado ): Level
                if (supply.Unit != 19)
                {
                    // CalcStatusSupply runs only after Level and MaxCapacity are final, including
                    // the -999 and -2 markers set above.
                    supply.CalcStatusSupply();//calculando percentual conforme nível
                }
                else
                {
                    //recebendo direto o percentual
                    supply.Percent = supply.Level;
                }
                // This override runs after the unit handling, so it replaces Percent for every
                // unit whenever the model name contains "series printer".
                if (Model.ToLower().IndexOf("series printer") > -1)
                    supply.Percent = supply.Level;//No caso da teste com Designjets, pega o percentual direto.
                supply.DateTimeRead = DateTime.Now;
            }

            //Serial
            for (int x = 0; x < this._suppliesList.Count; x++)
            {
                // Serials are read by entry index. The loop stops at the first empty serial, so
                // entries after it keep whatever SerialNumber they already had.
                this._suppliesList[x].SerialNumber = this.GetSerialNumberFromSupply(x + 1);
                if (this._suppliesList[x].SerialNumber.Length == 0)
                {
                    break;
                }
            }

            // When the flag is set, Percent is overwritten with the raw Level on every supply,
            // after all unit and model handling.
            if (this._statusSupplyIsOIDLevel)
            {
                for (int x = 0; x < this._suppliesList.Count; x++)
                    this._suppliesList[x].Percent = this._suppliesList[x].Level;
            }

            //Se não pegar o status old generic
            if (this._suppliesList.Count == 0)
                this._suppliesList = this.GetStatusGeneric();

            // Part numbers come from the last space-separated word of the description, and this
            // also runs on a list from GetStatusGeneric. The word must be 6 characters: two
            // non-spaces, three digits and one non-space. For example, "HP Black Q2612A" gives
            // "Q2612A". A description with no space makes Substring throw, which gives an empty
            // part number.
            foreach (Supply s in this._suppliesList)
            {
                try
                {
                    int startIndex = s.Description.LastIndexOf(" ");
                    int count = s.Description.Length - startIndex;
                    string value = s.Description.Substring(startIndex, count).Trim();
                    Regex regex = new Regex(@"\S\S\d\d\d\S");//CB??? ou CE???
                    if (regex.IsMatch(value) && value.Length == 6)
                    {
                        s.PartNumber = value;
                    }
                    else
                    {
                        s.PartNumber = "";
                    }
                }
                catch
                {
                    s.PartNumber = "";
                }
                if (s.PartNumber.Length > 0)
                {
                    // Known part numbers get a fixed MaxCapacity, for example q2612a sets 2000.
                    // Percent was set earlier and is not recomputed, so only MaxCapacity changes.
                    // Unknown part numbers keep the capacity read from the device.
                    switch (s.PartNumber.ToLower())
                    {
                        case "c4127x":
                            s.MaxCapacity = 10000;
                            break;
                        case "q1338a":
                            s.MaxCapacity = 12000;
                            break;
                        case "c8061x":
                            s.MaxCapacity = 10000;
                            break;
                        case "c8061a":
                            s.MaxCapacity = 6000;
                            break;
                        case "c7115a":
                            s.MaxCapacity = 2500;
                            break;
                        case "q2612a":
                            s.MaxCapacity = 2000;
                            break;
                        case "c4092a":
                            s.MaxCapacity = 2500;
                            break;
                        case "q2624a":
                            s.MaxCapacity = 2500;
                            break;
                        case "q5949a":
                            s.MaxCapacity = 2500;
                            break;
                        case "c7115x":
                            s.MaxCapacity = 3500;
                            break;
                        case "q2613a":
                            s.MaxCapacity = 2500;
                            break;
                        case "q2613x":
                            s.MaxCapacity = 4000;
                            break;
                        case "q5949x":
                            s.MaxCapacity = 6000;
                            break;
                        case "q7553a":
                            s.MaxCapacity = 3000;
                            break;
                        case "q7553x":
                            s.MaxCapacity = 7000;
                            break;
                        case "c4096a":
                            s.MaxCapacity = 5000;
                            break;
                        case "q2610a":
                            s.MaxCapacity = 6000;
                            break;
                        case "q6511a":
                            s.MaxCapacity = 6000;
                            break;
                        case "q6511x":
                            s.MaxCapacity = 12000;
                            break;
                        case "q7551a":
                            s.MaxCapacity = 6500;
                            break;
                        case "q7551x":
                            s.MaxCapacity = 13000;
                            break;
                        case "c3906a":
                            s.MaxCapacity = 2500;
                            break;
                        case "ce255a":
                            s.MaxCapacity = 6000;
                            break;
                        case "ce255x":
                            s.MaxCapacity = 12000;
                            break;
                    }
                }
            }

            return this._suppliesList;
        }

        /// <summary>
        /// Reads an HP-specific OID built from the 1-based supply index and drops the first two
        /// characters. A reply shorter than two characters, or any failed read, returns an empty
        /// string, and that stops the serial loop in GetSuppliesList.
        /// </summary>
        private string GetSerialNumberFromSupply(int supplyID)
        {
            try
            {
                string valor = "";
                valor = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.10.1.1.3." + supplyID.ToString() + ".0");
                valor = valor.Substring(2);
                return valor;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Builds the standard counters (general, duplex and scan), each from one OID, with Mono
        /// and Total set to the same parsed value. A counter is added only when its Total ends up
        /// above zero. Otherwise a note goes to FeedBack and the counter is left out, so the
        /// returned list can be empty.
        /// </summary>
        private List<Counter> GetCountersListDefault()
        {
            _countersList = new List<Counter>();
            int countMono = 0;
            Boolean resConvert = false;
            
            Trace.Write("[CONTADORES DEFAULT]");

            //Contador Geral
            Counter counter = new Counter(CounterType.General);            
            // The general count is the Printer MIB marker life count of the first marker. A reply
            // that does not parse leaves the counter's values unassigned.
            resConvert = Int32.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out countMono);
            if (resConvert)
            {
                counter.Mono = countMono;
                counter.Total = countMono;
            }
            if (counter.Total > 0)
            {
                _countersList.Add(counter);
            }
            else
                this.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar o contador Geral na HP";



            //Contador do Duplex, se disponível
            counter = new Counter(CounterType.Duplex);
            // The duplex count comes from an HP-specific OID. An empty or non-numeric reply fails
            // TryParse, and the counter is then added only if its default Total is positive.
            resConvert = Int32.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.2.22.0"), out countMono);
            if (resConvert)
            {
                counter.Mono = countMono;
                counter.Total = countMono;
            }
            if (counter.Total > 0)
            {
                _countersList.Add(counter);
            }
            else
                this.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador duplex da HP.";



            //Contador do scanner, se disponível
            counter = new Counter(CounterType.Scan);
            // The scan counter is the one the MFP rules read (LaserJet M3035, 9040).
            resConvert = Int32.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.2.2.1.21.0"), out countMono);
            if (resConvert)
            {
                counter.Mono = countMono;
                counter.Total = countMono;
            }
            if (counter.Total > 0)
            {
                _countersList.Add(counter);
            }
            else
                this.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar o contador de Scan na HP";

            // The list is also kept in _countersList, and GetCountersList copies it into
            // CountersList.
            return _countersList;
        }
    }
}
