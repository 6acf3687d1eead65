/*
 * Drives a Canon printer through per-model rule objects. A model name is read over SNMP or, for a
 * device built as unknown, through the HTML-based CanonMB5300Series rule. That name then picks
 * which IDeviceModel implementation answers the queries for counters, firmware, serial number,
 * color, supplies, MAC address, scan support and status. The chosen rule is kept in the shared
 * deviceModel field. Each public method has its own switch table that may reuse, replace or ignore
 * the rule stored by an earlier call, so the order in which callers run these methods can change
 * which rule type serves a later query.
 */
#region Imports

using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.CanonModelRules;
using System.Threading;

#endregion

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class Canon : Device
    {
        #region Variables

        private string
            _device_NormalHTML,
            _device_FieryHTML,
            _counters_NormalHTML,
            _counters_FieryHTML;

        private AutoResetEvent _autoEvent;
        /// <summary>
        /// Cache for the Trace property below. Its name hides the Device member that base._trace
        /// reaches.
        /// </summary>
        protected Trace _trace;
        #endregion
        /// <summary>
        /// Rule object shared by all the public methods. It stays null until SetModel, GetModel or
        /// one of the per-method switches stores one; methods that delegate without a switch return
        /// a fallback value while it is null.
        /// </summary>
        private IDeviceModel deviceModel = null;
        /// <summary>
        /// Working model name. SetModel and GetModel write it and copy it into Model at their end.
        /// </summary>
        private string _model = "";
        /// <summary>
        /// Set by the constructor; selects the HTML-based lookup in SetModel.
        /// </summary>
        private bool isUnknown = false;
        /// <summary>
        /// Reported by GetIsCollectByHml. SetModel's unknown-device path sets it, and each GetModel
        /// pass whose first try block completes clears it again.
        /// </summary>
        private bool isCollectByHML = false;
        #region Methods

        #region Construtors

        /// <summary>
        /// Only a device marked unknown is probed here. SetModel must run before SetFirmware,
        /// because SetFirmware reads the rule SetModel stores and returns false when none was
        /// found. For a known device the constructor makes no further calls.
        /// </summary>
        public Canon(string ipAddress, bool isUnknown = false)
        {
            IPAddress = ipAddress;
            this.isUnknown = isUnknown;
            Manufacturer = Enum_Manufacturers.Canon;

            if (isUnknown)
            {
                SetModel();
                SetFirmware();
            }

        }

        #endregion

        #region internal methods

        /// <summary>
        /// Builds the trace on first use and caches it in _trace. The log name embeds IPAddress as
        /// it is at that first access, so a later change of IPAddress does not rename the cached
        /// trace.
        /// </summary>
        private Trace Trace
        {
            get
            {
                if (_trace == null)
                {
                    TraceManager.Initialize("SOFTWARE\\EVDEFEN\\MFPM");
                    _trace = TraceManager.GetInstance(TraceFolder, "Device - Canon - " + IPAddress);
                }

                return _trace;
            }
        }
        /// <summary>
        /// Finds a model name and a rule for the device. An unknown device is asked through the
        /// HTML-based CanonMB5300Series rule and marked as collected by HTML; otherwise the base
        /// class model is wrapped in CanonModelDefault. The rule is stored only when one exists,
        /// and Model receives _model even when it is null.
        /// </summary>
        private void SetModel()
        {

            _model = null;
            IDeviceModel devicemodel = null;

            // Builds its own trace instance here instead of using the cached Trace property.
            EVDEFEN.Commons.Core.TraceControl.TraceManager.Initialize("SOFTWARE\\EVDEFEN\\MFPM");
            Trace trace = EVDEFEN.Commons.Core.TraceControl.TraceManager.GetInstance(TraceFolder, "Device - Canon - " + IPAddress);
            trace.Write("[BUSCANDO UM MODELO CANON]");
            if (isUnknown)
            {
                trace.Write("Modelo não possui MIB ou impressora não existe");
                devicemodel = new CanonMB5300Series(IPAddress, trace);
                _model = devicemodel.LoadModel();
                // Set before LoadModel's result is checked, so the flag stays true even when no
                // model is returned.
                isCollectByHML = true;
                if (_model != null)
                {
                    trace.Write("Modelo encontrado");
                    trace.Write("[MODELO]: " + _model);
                }
                else
                {
                    // Dropping the rule leaves deviceModel at its previous value, which is null
                    // when called from the constructor; SetFirmware then returns false.
                    devicemodel = null;
                }

            }
            else
            {
                trace.Write("Modelo identificado");
                trace.Write("[MODELO]: " + _model);

                // Calls the Device implementation explicitly, not the override in this class, so
                // the Canon SNMP lookup in LoadModel is not used on this path.
                _model = base.GetModel();
                devicemodel = new CanonModelDefault(IPAddress, _community, base._trace, this);
                try
                {
                    // The cast matches the type just built. A failure while reading Canon.FeedBack
                    // is caught, and a message is appended to the existing FeedBack instead of
                    // replacing it.
                    FeedBack = ((CanonModelDefault)devicemodel).Canon.FeedBack;
                }
                catch (Exception)
                {
                    FeedBack += "Não foi possível coletar o feedBack\n";
                }

            }

            if (devicemodel != null)
            {
                deviceModel = devicemodel;
            }

            Model = _model;
        }
        /// <summary>
        /// Returns false without touching Firmware when no rule is stored. Otherwise the rule's
        /// firmware goes into both Firmware and _firmware, which GetFirmwareVersion later returns
        /// for names it does not list.
        /// </summary>
        private bool SetFirmware()
        {
            if (deviceModel == null)
            {
                return false;
            }

            _firmware = deviceModel.GetFirmware();
            Firmware = _firmware;
            return true;
        }
        #endregion

        /// <summary>
        /// Método responsável por obter o modelo do equipamento
        /// </summary>
        public override string GetModel()
        {
            // This local hides the deviceModel field. Rules built in the listed cases below are
            // copied to the field after the switch; the default-case rule is not kept, and the
            // MF110/910 case writes the field through this.
            IDeviceModel deviceModel = null;
            // Marks the default case so that its rule is built but not kept, leaving any stored
            // rule in place.
            bool isDefaultRule = false;
            #region obter modelo a partir de método generico

            try
            {
                // A stored name of exactly "Canon MB5300 series" is kept; any other value,
                // including null or Unknown, is replaced by a fresh SNMP read.
                if (_model != "Canon MB5300 series")
                {
                    _model = LoadModel();

                }

                // Cleared on every pass that reaches this line, including the kept-name case, so
                // GetIsCollectByHml reports false after any GetModel call whose SNMP step does not
                // throw.
                isCollectByHML = false;
                Trace.Write("MODELO: " + _model);
            }
            catch (Exception ex)
            {
                Trace.Write("Erro ao tentar obter os dados pela regra CANON MB5100 Series....");
                Trace.Write(ex.Message);
                Trace.Write(ex.StackTrace);
            }

            #endregion 

            #region criando regras dependendo do modelo

            // A null or empty result becomes Unknown, which matches no listed case and so reaches
            // the default rule.
            if (_model == null || _model == "")
            {
                _model = "Unknown";
            }


            try
            {

                Trace.Write("modelo: " + _model.ToLower());
                // Matching uses the lowered name, but _model keeps its original spelling unless a
                // case rewrites it. For example, a device that reports MB2700 series matches
                // mb2700 series here, and Model stays MB2700 series, which is the exact text the
                // later case-sensitive switches list.
                switch (_model.ToLower())
                {

                    case "ipf780":
                    case "ipf770":
                        Trace.Write("Entrando na regra CanonIPF780");
                        deviceModel = new CanonIPF780(IPAddress, Community, base.Trace);
                        Trace.Write("chegou aqui? linha 169");
                        Trace.Write("ip: " + IPAddress);
                        Trace.Write("community: " + Community);
                        Trace.Write("trace: " + base.Trace);
                        break;

                    case "canon44d141":
                    case "canon44d142":
                    case "canon44d143":
                    case "canon44d13c":
                    case "canon44d133":
                    case "ir1643i":
                    case "ir1643i so":
                    case "canon ir1643i - so":
                        Trace.Write("Entrando na regra CanonIR1643i");
                        deviceModel = new CanonIR1643i(IPAddress, Community, "");
                        // Normalized so that GetCountersList and GetSerialNumber, which compare
                        // case-sensitively, find their iR1643i entry. For example, a raw name of
                        // canon44d141 becomes iR1643i.
                        _model = "iR1643i";
                        break;

                    case "ir1435":
                    case "canon ir1435":
                        Trace.Write("Entrando na regra Canon iR1435");
                        deviceModel = new CanoniR1435(IPAddress, Community, "");

                        // Normalized to a spelling the later switches list, so a raw name of
                        // ir1435 still reaches CanoniR1435 there.
                        _model = "Canon iR1435";
                        break;

                    case "mb2700 series":
                    case "mb5400 series":
                        Trace.Write("entrou na regra da 5100 - linha 188");
                        deviceModel = new CanonMB5100Series(IPAddress, Community);
                        Trace.Write("ok");

                        break;

                    case "gm4000 series":
                    case "g7000 series":
                    // The later tables do not all agree with this one: GetCountersList maps GM4000
                    // series and MF440 Series to CanonIR1643i instead of CanonMB5400.
                    case "mf440 series":
                        Trace.Write("entrou na regra da 5400 - linha 188");
                        deviceModel = new CanonMB5400(IPAddress, Community);
                        Trace.Write("ok");
                        break;

                    case "g4010 series":
                        Trace.Write("entrou na regra da G4010 - linha 218");
                        deviceModel = new CanonG4010series(IPAddress, Community);
                        Trace.Write("ok");
                        break;
                    case "lbp1127c / c1127p":
                    // lbp6030w/6018w is paired with CanonLBP1127C here and in GetFirmwareVersion,
                    // while GetCountersList maps LBP6030w/6018w to CanonMF110.
                    case "lbp6030w/6018w":
                        Trace.Write("entrou na regra da LBP1127C - linha 207");
                        deviceModel = new CanonLBP1127C(IPAddress, Community, Trace, "");
                        Trace.Write("ok");
                        break;

                    case "mf110/910 series":
                        Trace.Write("entrou na regra da MF110 - linha 256");
                        this.deviceModel = new CanonMF110(IPAddress, Community);
                        Trace.Write("ok");
                        break;
                    default:
                        Trace.Write("Entrando na regra default");
                        // For Unknown, the later switches fall to their own defaults.
                        // GetCountersList builds CanonMB5300Series, and GetSerialNumber returns an
                        // empty string.
                        deviceModel = new CanonMB5100Series(IPAddress, Community);
                        isDefaultRule = true;
                        Trace.Write("chegou aqui? linha 190");
                        break;
                }
            }
            catch (Exception ex)
            {
                // A rule constructor that throws leaves the local variable unset, so nothing new
                // is stored and the previous deviceModel remains; Model is still updated below.
                Trace.Write("Erro ao tentar obter os dados pela regra CANON ir1643i ....");
                Trace.Write(ex.Message);
                Trace.Write(ex.StackTrace);
            }
            if (deviceModel != null && !isDefaultRule)
            {
                this.deviceModel = deviceModel;
            }
            // Model always receives a non-empty name on this path (at least Unknown), so callers
            // that test Model for emptiness do not run GetModel again.
            Model = _model;
            Trace.Write("modelo (teste): " + Model);
            return Model;
            #endregion
        }

        /// <summary>
        /// Método responsável por obter a lista de contadores a partir do objeto Counter
        /// </summary>
        public override List<Counter> GetCountersList()
        {
            Trace.Write("Obetendo contadores CANON....");
            Trace.Write("Obetendo contadores CANON....");

            // Reset first, so that a failure in the rule call below leaves an empty list rather
            // than the previous counters.
            CountersList = new List<Counter>();

            // Runs GetModel only when Model is null, empty or blank. That call may itself store a
            // rule, which the switch below then replaces.
            if (string.IsNullOrWhiteSpace(Model) || string.IsNullOrEmpty(Model))
            {
                Model = GetModel();
            }

            // Exact, case-sensitive match on Model. Every case and the default build a new rule
            // and store it in deviceModel, so deviceModel is never null at the call below. For
            // example, a Model of Unknown, or mb2700 series in lower case, reaches the default
            // CanonMB5300Series rule.
            switch (Model)
            {

                case "iPF780":
                case "iPF770":
                    Trace.Write("case iPF780");
                    deviceModel = new CanonIPF780(IPAddress, Community, base.Trace);
                    Trace.Write("chegou aqui? linha 231");
                    break;

                case "iR1643i":
                case "Canon iR1643i - SO":
                case "iR1643i-COM":
                case "iR1643i-ENG":
                case "iR1643i-FIN":
                case "iR1643i II":
                case "iR1643i so":
                case "iR1643i - SO":
                case "canon ir1643i - so":
                    Trace.Write("Entrou na regra da CANON iR1643i para obter contador....");
                    deviceModel = new CanonIR1643i(IPAddress, Community, "");
                    break;

                case "iR1435":
                case "Canon iR1435":
                    Trace.Write("Entrou na regra da CANON iR1435 para obter contador....");
                    deviceModel = new CanoniR1435(IPAddress, Community, "");
                    break;

                case "MB2100 series":
                case "MB2110 series":
                case "MB2700 series":
                case "MB2710 series":
                case "MB5100 series":
                    deviceModel = new CanonMB5100Series(IPAddress, Community);
                    break;

                case "GM4000 series":
                case "Canon MF440 Series":
                case "MF440 Series":
                case "MF450 Series":
                    Trace.Write("entrou na regra da CanonIR1643i - linha 261");
                    // Passes Model to CanonIR1643i, where the iR1643i cases above pass an empty
                    // string.
                    deviceModel = new CanonIR1643i(IPAddress, Community, Model);
                    Trace.Write("ok");
                    break;
                case "LBP1127C / C1127P":
                    Trace.Write("entrou na regra da CanonLBP1127C - linha 296");
                    deviceModel = new CanonLBP1127C(IPAddress, Community, Trace, Model);
                    Trace.Write("ok");
                    break;

                case "G7000 series":
                    Trace.Write("entrou na regra da Canon MB5400 series");
                    deviceModel = new CanonMB5400(IPAddress, Community);
                    Trace.Write("ok");
                    break;
                case "G4010 series":

                    Trace.Write("entrou na regra da G4010 - linha 321");
                    deviceModel = new CanonG4010series(IPAddress, Community);
                    Trace.Write("ok");
                    break;

                // MB5400 series maps to CanonMB5100Series here, as it does in GetModel,
                // GetFirmwareVersion, GetSerialNumber and GetIsColor.
                case "MB5400 series":

                    Trace.Write("entrou na regra da 5100 - linha 256");
                    deviceModel = new CanonMB5100Series(IPAddress, Community);
                    Trace.Write("ok");

                    break;


                case "MF110/910 Series":
                case "LBP6030w/6018w":
                    Trace.Write("entrou na regra da MF110 - linha 256");
                    deviceModel = new CanonMF110(IPAddress, Community);
                    Trace.Write("ok");
                    break;

                case "GX7000 series":
                case "GX7010 series":
                    Trace.Write("entrou na regra da GX7000 - linha 311");
                    deviceModel = new CanonGX7000Series(IPAddress, Community, Trace, "");
                    Trace.Write("ok");
                    break;
                case "GX6000 series":
                    Trace.Write("entrou na regra da GX6000 - linha 317");
                    deviceModel = new CanonGX6000series(IPAddress, Community, Trace, "");

                    Trace.Write("ok");
                    break;

                case "iR C3226":
                    Trace.Write("entrou na regra da iR C3226");
                    deviceModel = new CanonIRC3226(IPAddress, Community);
                    Trace.Write("ok");
                    break;

                default:
                    Trace.Write("case MB5300Series");
                    deviceModel = new CanonMB5300Series(IPAddress, Trace);
                    Trace.Write("chegou aqui? linha 255");
                    break;

            }

            Trace.Write("LINHA 266:");
            Trace.Write("deviceModel = " + deviceModel);
            // The rule's list replaces CountersList and is returned as is; exceptions thrown by
            // the rule are not caught here.
            CountersList = deviceModel.GetCountersList();
            Trace.Write("CountersList = " + CountersList);
            
            return CountersList;
        }

        /// <summary>
        /// Método responsável por obter o firmware da impressora
        /// </summary>
        public override string GetFirmwareVersion()
        {

            #region Obter o firmware a partir do objeto criado nos métodos acima

            // Does not call GetModel. With an empty Model, or an unlisted name such as iR1643i,
            // iR1435, iR C3226 or Unknown, it returns the _firmware already held, for example the
            // value SetFirmware stored. Most cases build a fresh rule and store it; only the
            // MB5100 series group reuses a stored rule.
            switch (Model)
            {
                case "iPF780":
                case "iPF770":
                    Trace.Write("case iPF780 linha 276");
                    // This case replaces the rule and reads firmware from it.
                    deviceModel = new CanonIPF780(IPAddress, Community, base.Trace);
                    _firmware = deviceModel.GetFirmware();
                    Trace.Write("chegou aqui? linha 278");
                    Trace.Write("ip: " + IPAddress);
                    Trace.Write("community: " + Community);
                    Trace.Write("trace: " + base.Trace);

                    break;

                case "MB2100 series":
                case "MB2110 series":
                case "MB2700 series":
                case "MB2710 series":
                case "MB5100 series":
                    // Reuses whatever rule is stored, which need not be a CanonMB5100Series if an
                    // earlier call stored another type; a new one is built only when none exists.
                    if (deviceModel == null)
                        deviceModel = new CanonMB5100Series(IPAddress, Community);
                    _firmware = deviceModel.GetFirmware();
                    break;

                case "MB5400 series":
                    Trace.Write("entrou na regra da 5100 - linha 305");
                    deviceModel = new CanonMB5100Series(IPAddress, Community);
                    _firmware = deviceModel.GetFirmware();
                    Trace.Write("ok");

                    break;

                case "GM4000 series":
                case "G7000 series":
                case "MF440 Series":
                    Trace.Write("entrou na regra da 5400 - linha 346");
                    deviceModel = new CanonMB5400(IPAddress, Community);
                    _firmware = deviceModel.GetFirmware();
                    Trace.Write("ok");
                    break;

                case "LBP1127C / C1127P":
                case "LBP6030w/6018w":
                    Trace.Write("entrou na regra da 5400 - linha 346");
                    deviceModel = new CanonLBP1127C(IPAddress, Community, Trace, "");
                    _firmware = deviceModel.GetFirmware();
                    Trace.Write("ok");
                    break;

                case "MF110/910 Series":
                    Trace.Write("entrou na regra da MF110 - linha 353");
                    deviceModel = new CanonMF110(IPAddress, Community);
                    _firmware = deviceModel.GetFirmware();
                    Trace.Write("ok");
                    break;

                case "GX7000 series":
                    Trace.Write("entrou na regra da 5400 - linha 346");
                    deviceModel = new CanonGX7000Series(IPAddress, Community, Trace, "");
                    _firmware = deviceModel.GetFirmware();
                    Trace.Write("ok");
                    break;

                case "GX6000 series":
                    Trace.Write("entrou na regra da 5400 - linha 404");
                    deviceModel = new CanonGX6000series(IPAddress, Community, Trace, "");
                    _firmware = deviceModel.GetFirmware();
                    Trace.Write("ok");
                    break;

                case "G4010 series":
                    Trace.Write("entrou na regra da G4010 - linha 412");
                    deviceModel = new CanonG4010series(IPAddress, Community);
                    _firmware = deviceModel.GetFirmware();
                    Trace.Write("ok");
                    break;
            }

            return _firmware;

            #endregion
        }

        /// <summary>
        /// Obter o número de série da impressora através do objeto criado
        /// </summary>
        public override string GetSerialNumber()
        {
            // Fills Model first when it is blank, as GetCountersList does.
            if (string.IsNullOrWhiteSpace(Model) || string.IsNullOrEmpty(Model))
            {
                Model = GetModel();
            }

            Trace.Write("modelo linha 314: " + Model);
            // Exact-case switch. The iPF780, iR1643i and iR1435 cases always build a new rule. The
            // other listed cases reuse the stored rule when there is one, so the serial can come
            // from a type chosen by an earlier call, such as a CanonIR1643i stored by
            // GetCountersList for GM4000 series. An unlisted name returns an empty string and
            // leaves SerialNumber and _serialNumber unchanged.
            switch (Model)
            {
                case "iPF780":
                case "iPF770":
                    Trace.Write("case iPF780 linha 319");
                    deviceModel = new CanonIPF780(IPAddress, Community, base.Trace);
                    Trace.Write("linha 320: " + IPAddress + Community);
                    _serialNumber = deviceModel.GetSerialNumber();
                    Trace.Write("linha 322: " + _serialNumber);
                    SerialNumber = _serialNumber;
                    Trace.Write("chegou aqui? linha 323... serial " + SerialNumber);
                    return _serialNumber;

                case "iR1643i":
                case "iR1643i-COM":
                case "iR1643i-ENG":
                case "iR1643i-FIN":
                case "iR1643i II":
                case "iR1643i so":
                case "Canon iR1643i - SO":
                case "canon ir1643i - so":
                case "iR1643i - SO":

                    deviceModel = new CanonIR1643i(IPAddress, Community, "");
                    _serialNumber = deviceModel.GetSerialNumber();
                    SerialNumber = _serialNumber;
                    return _serialNumber;

                case "iR1435":
                case "Canon iR1435":

                    deviceModel = new CanoniR1435(IPAddress, Community, "");
                    _serialNumber = deviceModel.GetSerialNumber();
                    SerialNumber = _serialNumber;
                    return _serialNumber;
                case "MB2100 series":
                case "MB2110 series":
                case "MB2700 series":
                case "MB2710 series":
                case "MB5100 series":
                    if (deviceModel == null)
                        deviceModel = new CanonMB5100Series(IPAddress, Community);
                    _serialNumber = deviceModel.GetSerialNumber();
                    SerialNumber = _serialNumber;
                    return _serialNumber;

                case "MB2000 series":
                case "Canon MB2000 series":
                // The MB5300 series names are listed only in this method. The CanonMB5300Series
                // built when nothing is stored takes the base trace instead of a community string.
                case "MB5300 series":
                    if (deviceModel == null)
                        deviceModel = new CanonMB5300Series(IPAddress, base.Trace);
                    _serialNumber = deviceModel.GetSerialNumber();
                    SerialNumber = _serialNumber;
                    return _serialNumber;

                case "MB5400 series":

                    Trace.Write("entrou na regra da 5100 - linha 419");
                    if (deviceModel == null)
                        deviceModel = new CanonMB5100Series(IPAddress, Community);
                    _serialNumber = deviceModel.GetSerialNumber();
                    SerialNumber = _serialNumber;
                    Trace.Write("ok");
                    return _serialNumber;

                case "GM4000 series":
                case "MF440 Series":
                case "G7000 series":
                case "MF450 Series":

                    Trace.Write("entrou na regra da 5400 - linha 428");
                    if (deviceModel == null)
                        deviceModel = new CanonMB5400(IPAddress, Community);
                    _serialNumber = deviceModel.GetSerialNumber();
                    SerialNumber = _serialNumber;
                    Trace.Write("ok");
                    return _serialNumber;

                case "LBP1127C / C1127P":
                case "LBP6030w/6018w":
                // When no rule is stored, GX7000 series gets CanonLBP1127C here, while
                // GetCountersList and GetFirmwareVersion build CanonGX7000Series for it.
                case "GX7000 series":
                    Trace.Write("entrou na regra da 5400 - linha 428");
                    if (deviceModel == null)
                        deviceModel = new CanonLBP1127C(IPAddress, Community, Trace, "");
                    _serialNumber = deviceModel.GetSerialNumber();
                    SerialNumber = _serialNumber;
                    Trace.Write("ok");
                    return _serialNumber;

                case "MF110/910 Series":
                    Trace.Write("entrou na regra da 5400 - linha 436");
                    if (deviceModel == null)
                        deviceModel = new CanonMF110(IPAddress, Community);
                    _serialNumber = deviceModel.GetSerialNumber();
                    SerialNumber = _serialNumber;
                    Trace.Write("ok");
                    return _serialNumber;

                case "GX6000 series":
                    Trace.Write("entrou na regra da 5400 - linha 507");
                    if (deviceModel == null)
                        deviceModel = new CanonGX6000series(IPAddress, Community, Trace, "");
                    _serialNumber = deviceModel.GetSerialNumber();
                    SerialNumber = _serialNumber;
                    Trace.Write("ok");
                    return _serialNumber;

                case "G4010 series":
                    Trace.Write("entrou na regra da G4010 - linha 522");
                    if (deviceModel == null)
                        deviceModel = new CanonG4010series(IPAddress, Community);
                    _serialNumber = deviceModel.GetSerialNumber();
                    SerialNumber = _serialNumber;
                    Trace.Write("ok");
                    return _serialNumber;

                case "iR C3226":
                    Trace.Write("entrou na regra da IRC3226");
                    // Reads the serial directly over SNMP from the standard Printer MIB
                    // prtGeneralSerialNumber entry for device index 1, without a rule object. The
                    // value is kept in _serialNumber and returned, but it is not copied into
                    // SerialNumber, and deviceModel is left as it is.
                    _serialNumber = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
                    Trace.Write("Nº de série encontrado! O nº é: " + _serialNumber);
                    return _serialNumber;
            }

            return "";
        }

        /// <summary>
        /// Delegates to the stored rule and returns an empty string when none has been stored yet;
        /// this method runs neither GetModel nor any switch.
        /// </summary>
        public override string GetMacAdressByHTML()
        {
            if (deviceModel != null)
            {
                return deviceModel.GetMacAdress();
            }
            else return "";
        }

        /// <summary>
        /// Returns false when no rule is stored. Otherwise the answer comes from whichever rule an
        /// earlier call left in deviceModel.
        /// </summary>
        public override bool GetIsScan()
        {
            if (deviceModel != null)
            {
                return deviceModel.GetIsScan();
            }
            else return false;
        }

        public override List<Supply> GetSuppliesList()
        {
            // GetModel leaves deviceModel unset when its switch throws or the model is not listed.
            // In that case the supplies come from a rule stored by an earlier call, such as
            // GetCountersList. When no rule exists, the result is an empty list.
            if (string.IsNullOrWhiteSpace(Model) || string.IsNullOrEmpty(Model))
            {
                Trace.Write("entrou no if 617");
                Model = GetModel();
            }

            if (deviceModel != null)
            {
                Trace.Write("entrou no if 630");
                return deviceModel.GetSuppliesList();
            }
            else
                return new List<Supply>();
        }

        /// <summary>
        /// Returns the flag as last set: true after SetModel's unknown-device path, and false once
        /// a GetModel call has passed its first step.
        /// </summary>
        public override bool GetIsCollectByHml()
        {
            return isCollectByHML;
        }
        /// <summary>
        /// Does not call GetModel, so with a blank Model only the fallback at the end applies.
        /// Listed names reuse the stored rule or build one, and cache the result in _isColor. For
        /// unlisted names such as iR1643i or iPF780, the stored rule answers without updating
        /// _isColor, and the result is false when no rule is stored.
        /// </summary>
        public override bool GetIsColor()
        {
            switch (Model)
            {
                case "MB2100 series":
                case "MB2110 series":
                case "MB2700 series":
                case "MB2710 series":

                case "MB5100 series":
                case "MB5400 series":
                    if (deviceModel == null)
                        deviceModel = new CanonMB5100Series(IPAddress, Community);
                    _isColor = deviceModel.GetIsColor();
                    return _isColor;

                case "GM4000 series":
                case "MF440 Series":
                case "G7000 series":
                case "MF450 Series":
                    Trace.Write("entrou na regra da 5400 - linha 517");
                    if (deviceModel == null)
                        deviceModel = new CanonMB5400(IPAddress, Community);
                    _isColor = deviceModel.GetIsColor();
                    Trace.Write("ok");
                    return _isColor;

                case "GX7000 series":
                case "LBP1127C / C1127P":
                case "LBP6030w/6018w":
                    Trace.Write("entrou na regra da 5400 - linha 517");
                    if (deviceModel == null)
                        deviceModel = new CanonLBP1127C(IPAddress, Community, Trace, "");
                    _isColor = deviceModel.GetIsColor();
                    Trace.Write("ok");
                    return _isColor;

                case "GX6000 series":
                    Trace.Write("entrou na regra da 5400 - linha 614");
                    if (deviceModel == null)
                        deviceModel = new CanonGX6000series(IPAddress, Community, Trace, "");
                    _isColor = deviceModel.GetIsColor();
                    Trace.Write("ok");
                    return _isColor;

                case "G4010 series":
                    Trace.Write("entrou na regra da G4010 - linha 636");
                    if (deviceModel == null)
                        deviceModel = new CanonG4010series(IPAddress, Community);
                    _isColor = deviceModel.GetIsColor();
                    Trace.Write("ok");
                    return _isColor;

                case "MF110/910 Series":
                    Trace.Write("entrou na regra da MF110 - linha 525");
                    if (deviceModel == null)
                        deviceModel = new CanonMF110(IPAddress, Community);
                    _isColor = deviceModel.GetIsColor();
                    Trace.Write("ok");
                    return _isColor;

                case "iR C3226":
                    Trace.Write("entrou na regra da iR C3226");
                    if (deviceModel == null)
                        deviceModel = new CanonIRC3226(IPAddress, Community);
                    _isColor = deviceModel.GetIsColor();
                    Trace.Write("ok");
                    return _isColor;
            }

            if (deviceModel != null)
            {
                return deviceModel.GetIsColor();
            }
            else return false;
        }

        /// <summary>
        /// MF440 Series and MF450 Series always get a new CanonIR1643i rule before the query,
        /// replacing the stored one. When the rule's GetStatusDevice returns false, the Device
        /// implementation fills nivel and status; otherwise the values are also kept in _nivel and
        /// _status. With no stored rule, neither path runs and both ref arguments come back
        /// unchanged.
        /// </summary>
        public override void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
            if (Model == "MF440 Series" || Model == "MF450 Series")
            {
                Trace.Write("entrou no if 474");
                deviceModel = new CanonIR1643i(IPAddress, Community, "");
            }

            if (deviceModel != null)
            {
                Trace.Write("entrou no if 850");
                if (!deviceModel.GetStatusDevice(ref nivel, ref status))
                {
                    Trace.Write("entrou no if 900");
                    base.GetStatus(ref nivel, ref status);
                }
                else
                {
                    Trace.Write("entrou no else");
                    _nivel = nivel;
                    _status = status;
                }
            }
        }
        #region MibControl

        /// <summary>
        /// Tries up to four SNMP OIDs in turn and keeps the first non-empty answer. The first is
        /// the standard Printer MIB prtGeneralPrinterName for device index 1; each later OID is
        /// read only while the result is still an empty string. Any exception ends the search with
        /// an empty string, which GetModel turns into Unknown.
        /// </summary>
        private string LoadModel()
        {

            string model = "";
            try
            {
                model = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.5.1.1.16.1");
                Trace.Write("modelo 1: " + model);
                if (model == "")
                {
                    model = Snmp.ReadOID(IPAddress, Community, "1.3.6.1.4.1.1602.1.3.3.1.17.1.1.3.1");
                    Trace.Write("modelo 2: " + model);
                    if (model == "")
                    {
                        model = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.1602.1.1.1.2.0");
                        Trace.Write("modelo 3: " + model);
                        if (model == "")
                        {
                            model = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.2.1");
                            Trace.Write("modelo 4: " + model);
                        }
                    }
                }
            }
            catch
            {
                return string.Empty;
            }

            return model;
        }


        #endregion

        #endregion
    }
}
