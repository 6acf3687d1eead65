/*
 * Answers device queries for a Konica printer by delegating to IKonica rule objects and logging
 * each step to a trace named after the device's address. Most reads go to the KonicaDefault rule,
 * created on first use. When its results look empty (black toner 0, no counters, or a General
 * counter with Mono 0), the code turns to a KonicaDefault2 rule. When the model is unknown it
 * falls back to the base Device. GetCountersList branches on Model, which GetModel assigns, so
 * GetModel should run first for the model-specific counter rules to be chosen. Drum, fuser and
 * laser units are fixed at -1.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KonicaModelsRules;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class Konica : Device
    {
        #region [Constructor]

        /// <summary>
        /// Backing field of KonicaDefault. CounterDefaultRules can replace it with a
        /// KonicaDefault2, after which every call through KonicaDefault on this instance uses that
        /// object.
        /// </summary>
        protected IKonica _konicaEspecifica;
        /// <summary>
        /// Backing field of KonicaDefault2, used here only for the toner fallback and created on
        /// first use.
        /// </summary>
        protected IKonica _konicaEspecifica2;

        /// <summary>
        /// Método que retorna uma instância da 'KonicaDefault'.
        /// </summary>
        /// <value>KonicaDefault</value>
        IKonica KonicaDefault
        {
            get
            {
                Trace.Write("Entrou na classe da Konica pegando fabicante konica");
                // Created on first read with the IPAddress and Community current at that moment,
                // then reused for every later query.
                if (_konicaEspecifica == null)
                {
                    _konicaEspecifica = new KonicaDefault(IPAddress, Community);
                }
                return _konicaEspecifica;
            }
            set
            {
                _konicaEspecifica = value;
            }
        }

        /// <summary>
        /// Método que retorna uma instancia da classe 'KonicaDefault2'.
        /// </summary>
        /// <value>KonicaDefault2</value>
        IKonica KonicaDefault2
        {
            get
            {
                Trace.Write("Entrou na padrao 2");
                if (_konicaEspecifica2 == null)
                {
                    Trace.Write("Entrou no if");
                    // Unlike KonicaDefault, this rule also receives the Trace, so it logs to the
                    // same output.
                    _konicaEspecifica2 = new KonicaDefault2(IPAddress, Community, Trace);
                }
                return _konicaEspecifica2;
            }
            set
            {
                _konicaEspecifica2 = value;
            }
        }

        protected Trace _trace;
        /// <summary>
        /// Método que retorna uma instância de Trace.
        /// </summary>
        /// <value>Trace</value>
        private Trace Trace
        {
            get
            {
                // The first use initializes TraceManager with a fixed settings path and opens a
                // trace named after this device's IP address; later uses reuse it.
                if (_trace == null)
                {
                    TraceManager.Initialize("SOFTWARE\\EVDEFEN\\MFPM");
                    _trace = TraceManager.GetInstance(TraceFolder, $"Device - Konica - {IPAddress}");
                }
                return _trace;
            }
        }

        /// <summary>
        /// Construtor da classe 'Konica'.
        /// </summary>
        public Konica()
        {
            Manufacturer = Enum_Manufacturers.Konica;
        }

        #endregion

        #region [Métodos]

        /// <summary>
        /// Método que retorna o modelo de uma impressora Konica.
        /// </summary>
        /// <returns></returns>
        public override string GetModel()
        {
            string _modelo = "";
            try
            {
                Trace.Write($"Iniciando no método...");
                _modelo = KonicaDefault.GetModel();
                Trace.Write($"Modelo da impressora encontrado! O modelo desta Konica é: {_modelo}");
                // "unknown" is matched exactly, while "desconhecido" is matched in any letter
                // case; either sends the query to the base Device model read.
                if (_modelo == "unknown" || _modelo.ToLower() == "desconhecido")
                {
                    _modelo = base.GetModel();                   
                }
                Trace.Write($"Modelo encontrado: {_modelo}");
            }
            catch (Exception)
            {
                Trace.Write("Modelo não encontrado.");
            }
            
            // Model is assigned even after a failure, for example holding the empty string if
            // KonicaDefault.GetModel threw; GetCountersList then takes its default branch.
            Model = _modelo;
            return _modelo;
        }

        /// <summary>
        /// Método que retorna o número de série de uma impressora Konica.
        /// </summary>
        /// <returns></returns>
        public override string GetSerialNumber()
        {
            Trace.Write($"Iniciando no método...");
            // There is no fallback here: whatever KonicaDefault returns is stored and returned.
            _serialNumber = "";
            _serialNumber = KonicaDefault.GetSerialNumber();
            Trace.Write($"Número de série da impressora encontrado! A série desta Konica é: {_serialNumber}");

            return _serialNumber;
        }

        /// <summary>
        /// Método que retorna a versão de firmware de uma Konica.
        /// </summary>
        /// <returns></returns>
        public override string GetFirmwareVersion()
        {
            // This block only logs the known model; the firmware read below is the same
            // KonicaDefault call for every model.
            try
            {
                Trace.Write($"Iniciando no método...");
                Trace.Write($"Modelo encontrado: {Model}");
            }
            catch (Exception)
            {
                Trace.Write($"Modelo não encontrado");
            }
            Trace.Write($"Assumindo modelo c452 ou c224e");
            _firmware = KonicaDefault.GetFirmwareVersion();
            Trace.Write($"Versão do firmware: {_firmware}");

            return _firmware;
        }

        /// <summary>
        /// Método que informa se uma Konica é colorida.
        /// </summary>
        /// <returns></returns>
        public override bool GetIsColor()
        {
            _isColor = false;
            Trace.Write($"Iniciando no método...");
            _isColor = KonicaDefault.GetIsColor();
            Trace.Write($"Esta Konica é colorida? {_isColor}");
            return _isColor;
        }

        /// <summary>
        /// Método que retorna o valor do drumUnit da Konica (por enquanto retorna o valor '-1').
        /// </summary>
        /// <returns></returns>
        public override int GetDrumUnit()
        {
            try
            {
                Trace.Write($"Iniciando no método...");
            }
            catch (Exception)
            {

            }
            // No SNMP read is made; the drum, fuser and laser unit methods each return -1.
            _drumUnit = -1;
            Trace.Write($"O 'drumUnit' desta Konica é: {_drumUnit}");
            return _drumUnit;
        }

        /// <summary>
        /// Método que retorna o valor do fuserUnit (por enquanto retorna o valor '-1').
        /// </summary>
        /// <returns></returns>
        public override int GetFuserUnit()
        {
            try
            {
                Trace.Write($"Iniciando no método...");
            }
            catch (Exception)
            {

            }
            _fuserUnit = -1;
            Trace.Write($"O 'fuserUnit' desta Konica é: {_fuserUnit}");
            return _fuserUnit;
        }

        /// <summary>
        /// Método que retorna o valor do laserUnit Konica (por enquanto retorna o valor '-1').
        /// </summary>
        /// <returns></returns>
        public override int GetLaserUnit()
        {
            Trace.Write($"Iniciando no método...");
            _laserUnit = -1;
            Trace.Write($"O 'laserUnit' desta Konica é: {_laserUnit}");
            return _laserUnit;
        }

        /// <summary>
        /// Método que retorna o nivel do toner de uma Konica.
        /// </summary>
        /// <returns></returns>
        public override TonerLevels GetTonerLevels()
        {
            Trace.Write($"Iniciando no método...");

            _tonerLevels = new TonerLevels();
            _tonerLevels = KonicaDefault.GetTonerLevel();

            // A black level of 0 is treated as a failed read, and the whole result is replaced by
            // the reading from the separate KonicaDefault2 object.
            if (_tonerLevels.LevelTonerBlack == 0)
            {
                Trace.Write("Entrou na regra 'KonicaDefault2'!");
                _tonerLevels = KonicaDefault2.GetTonerLevel();
            }

            return _tonerLevels;
        }

       
        /// <summary>
        /// Método que retorna os contadores de uma Konica.
        /// </summary>
        /// <returns></returns>
        public override List<Counter> GetCountersList()
        {
            CountersList = new List<Counter>();
            Trace.Write($"Iniciando no método...");
            // The lowercased model name picks the counter rule. For example "KONICA MINOLTA bizhub
            // C454e" becomes "konica minolta bizhub c454e" and uses KonicaMinoltaBizhubC454e.
            // Names not listed go to CounterDefaultRules.
            string _model = Model.ToLower();
            switch (_model)
            {
                case "minolta bizhub 25e":

                    Trace.Write("Entrou no case da 'bizhub 25e'!");
                    // The bizhub 25e rule is given only the IP address, not the community.
                    KonicaMinoltaBizhub25e konicaMinoltabizhub25e = new KonicaMinoltaBizhub25e(IPAddress);
                    CountersList = konicaMinoltabizhub25e.GetCountersList();
                    break;
                case "KONICA MINOLTA bizhub C454e":
                case "konica minolta bizhub c454e":
                case "MINOLTA bizhub C454e":
                case "minolta bizhub c454e":
                case "KONICA MINOLTA bizhub C221":
                case "konica minolta bizhub c221":
                case "MINOLTA bizhub C221":
                case "minolta bizhub c221":
                case "MINOLTA BIZHUB C221":
                    Trace.Write("Entrou no case da 'bizhub c454e'");
                    KonicaMinoltaBizhubC454e konicaMinoltaBizhubC454e = new KonicaMinoltaBizhubC454e(IPAddress, Community);
                    CountersList = konicaMinoltaBizhubC454e.GetCountersList();
                    break;
                default:
                    Trace.Write("Entrou no default");
                    CounterDefaultRules();
                    break;
            }

            // Logs the first counter; an empty list makes the index throw, which is caught and
            // logged instead.
            try
            {
                Trace.Write($"[Contador 'General']");
                Trace.Write($"Mono: {CountersList[0].Mono.ToString()}");
                Trace.Write($"Color: {CountersList[0].Color.ToString()}");
                Trace.Write($"[/Contador 'General']");
            }
            catch (Exception)
            {
                Trace.Write("Não foi possível obter os contadores");
            }

            // Each General counter's mono, color and total values are logged again, whatever its
            // position in the list.
            foreach (Counter myCounter in CountersList)
            {
                if (myCounter.Type == CounterType.General)
                {
                    Trace.Write($"[Contador mono] {myCounter.Mono.ToString()}");
                    Trace.Write($"[Contador color] {myCounter.Color.ToString()}");
                    Trace.Write($"[Contador total] {myCounter.Total.ToString()}");
                }
            }
            return CountersList;
        }

        /// <summary>
        /// Método que verifica as Konicas em 'default' e 'defualt2'.
        /// </summary>
        private void CounterDefaultRules()
        {
            Trace.Write($"Iniciando no método...");
            // The first rule's result is replaced when it holds no counters or when a General
            // counter in it has Mono 0.
            CountersList = KonicaDefault.GetCountersList();
            if(CountersList.Count == 0)
            {
                Trace.Write("Não encontrou contadores na padrao 1. tentando na padrao 2");
                // Replacing KonicaDefault here makes later GetModel, GetSerialNumber,
                // GetFirmwareVersion, GetIsColor and GetTonerLevels calls on this instance go to a
                // KonicaDefault2.
                KonicaDefault = new KonicaDefault2(IPAddress, Community, Trace);
                CountersList = KonicaDefault.GetCountersList();
            }
            else
            {
                Trace.Write("Entrou no else");
                // The loop keeps enumerating the first list even after CountersList is reassigned
                // inside it, so each General counter with Mono 0 triggers a fresh KonicaDefault2
                // read. With two such counters, two reads happen and the last result is kept.
                foreach (Counter myCounter in CountersList)
                {
                    if (myCounter.Type == CounterType.General)
                    {
                        if(myCounter.Mono == 0)
                        {
                            Trace.Write("Não encontrou contadores na padrao 1. tentando na padrao 2");
                            KonicaDefault = new KonicaDefault2(IPAddress, Community, Trace);
                            CountersList = KonicaDefault.GetCountersList();
                        } 
                    }
                }
            }
        }

        #endregion
    }
}
