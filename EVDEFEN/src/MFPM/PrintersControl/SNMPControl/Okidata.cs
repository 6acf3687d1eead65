/*
 * Reads an Okidata printer's serial number, capability flags, toner levels and page counters over
 * SNMP. It tries Okidata-specific OIDs or model-specific helper classes first and falls back to
 * the standard Printer MIB or to the Device base implementation. Each getter stores its result in
 * an inherited field (_isFax, _suppliesList, CountersList and so on) and also returns it.
 * GetIsCopier calls GetIsFax, and GetTonerLevels rebuilds the supplies list through
 * GetSuppliesList before filtering it. Model must be set before GetIsColor, GetSuppliesList or
 * GetCountersList is called, because each of them calls Model.ToLower().
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules;
using System;
using System.Collections.Generic;
using System.Threading;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Device subclass that replaces the generic SNMP reads with Okidata OIDs and per-model rule
    /// classes, and defers to base methods when those reads give nothing usable.
    /// </summary>
    public class Okidata : Device
    {
        public Okidata()
        {
            // Tags each instance with the OKIDATA manufacturer value when it is constructed,
            // before any SNMP read happens.
            Manufacturer = Enum_Manufacturers.OKIDATA;
        }

        #region GetSerialNumber
        /// <summary>
        /// Retorna o Número de Série da impressora.
        /// </summary>
        /// <returns></returns>
        public override string GetSerialNumber()
        {
            Trace.Write("Iniciando no método...");
            // This read sits outside the try block, so an exception from ReadOID leaves the
            // method. Only the ClearSerialNumber step below is guarded.
            _serialNumber = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.45.0");
            try //Pode ser que na documentação do fabricante, ele forneça uma forma de localizar/identificar o número de série.
            {
                // If ClearSerialNumber throws, the empty catch keeps the raw SNMP value in
                // _serialNumber, and that raw value is returned.
                _serialNumber = ClearSerialNumber(_serialNumber);
                Trace.Write($"Número de série da impressora encontrado! A série desta Okidata é: {_serialNumber}");
            }
            catch
            { }
            return _serialNumber;
        }
        #endregion

        #region GetIsColor
        /// <summary>
        /// Retorna se a impressora é colorida ou não.
        /// </summary>
        /// <returns></returns>
        public override bool GetIsColor()
        {
            Trace.Write("Iniciando no método...");
            // The test is a substring match on the lowercased model, so a model string such as
            // "C610n" also counts as color. The switches further down need an exact match instead.
            if (Model.ToLower().Contains("es6405") || Model.ToLower().Contains("c710") || Model.ToLower().Contains("c610"))
            {
                _isColor = true;
                Trace.Write($"Esta Okidata é colorida porque entrou no 'if' que verifica se o modelo é 'es6405', 'c710' ou 'c610'.");
            }
            else
            {
                // Models that are not in the list are left to the base detection logic, and its
                // answer is cached in _isColor.
                _isColor = base.GetIsColor();
                Trace.Write($"Entrou no 'else' e trouxe se é colorida ou não pelo método padrão (arquivo device). É colorida? {_isColor.ToString()}");
            }
            return _isColor;
        }

        #region CapturaNivelStatus()
        /// <summary>
        /// Efetua consulta SNMP para verificar nivel de status do dispositivo.
        /// OID utilizado : 1.3.6.1.2.1.25.3.2.1.5.1
        /// </summary>
        /// <returns></returns>
        private string CapturaNivelStatus()
        {
            // Maps the host-resources device status value to a label: "2" or "3" becomes Alerta,
            // "5" becomes Erro, and any other value stays Pronta. Any exception replaces the label
            // with an empty string.
            try
            {
                _status = "Pronta";
                string str_Nivel = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.25.3.2.1.5.1");                
                // Trims the value so that a reading padded with spaces, such as " 5 ", still
                // matches the comparisons below.
                str_Nivel = str_Nivel.Trim();
                if (str_Nivel == "2" || str_Nivel == "3")
                {
                    _status = "Alerta";
                }
                else if (str_Nivel == "5")
                {
                    _status = "Erro";
                }
               
            }
            catch
            {
                _status = "";
            }
            return _status;
        }
        #endregion
        #endregion

        #region GetIsCopier
        /// <summary>
        /// Retorna se a impressora faz cópia.
        /// </summary>
        /// <returns></returns>
        public override bool GetIsCopier()
        {
            Trace.Write("Iniciando no método...");
            // Calling GetIsFax here also refreshes _isFax as a side effect. A device that reports
            // fax is treated as a copier without asking the base logic.
            var isFax = GetIsFax();
            if (isFax)
            {
                _isCopier = true;
                Trace.Write("Entrou no 'if isCopier'!");
            }
            else
            {
                _isCopier = base.GetIsCopier();
                Trace.Write("Entrou no 'else'!");
            }
            return _isCopier;
        }
        #endregion

        #region GetIsDuplex
        /// <summary>
        /// Faz leitura da variável String IsDuplex e a converte para bool.
        /// </summary>
        /// <returns>Boolean</returns>
        public override bool GetIsDuplex()
        {
            Trace.Write("Iniciando no método...");
            try
            {
                // The vendor duplex OID is compared case-insensitively against "on", so "ON" or
                // "On" both set duplex.
                String valorRetorno = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.1.230.0");
                if (valorRetorno.ToLower() == "on")
                {
                    _isDuplex = true;
                    Trace.Write("Entrou no 1º 'if'!");

                }
                else
                {
                    Trace.Write("Entrou no 'else' do 1º 'if'!");
                    // A second vendor OID is tried when the first one is not "on". Only when both
                    // fail does the base logic decide.
                    valorRetorno = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.3.4.10.2.0");
                    if (valorRetorno.ToLower() == "on")
                        _isDuplex = true;
                    else
                    {
                        _isDuplex = base.GetIsDuplex();
                        Trace.Write("Entrou no 2º 'else' e pegou se é duplex ou não pelo método padrão (arquivo device).");
                    }
                }
            }
            catch
            {
                // Any exception from either read, or from ToLower on the result, ends up here and
                // defers to the base implementation.
                Trace.Write($"String de retorno IsDuplex inválida. Valor: {IsDuplex.ToString()}");
                _isDuplex = base.GetIsDuplex();
            }
            return _isDuplex;
        }
        #endregion

        #region GetIsFax
        /// <summary>
        /// Faz leitura da variável String IsFax e a converte para bool.
        /// </summary>
        /// <returns>Boolean</returns>
        public override bool GetIsFax()
        {
            Trace.Write("Iniciando no método...");
            try
            {
                // Only the text "true", in any letter case, counts as fax. A value such as "1" or
                // "yes" falls through to the base implementation.
                String valorRetorno = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.300.0");
                if (valorRetorno.ToLower() == "true")
                {
                    _isFax = true;
                    Trace.Write("Entrou no 'if isFax.ToLower() == \"true\"'!");
                }
                else
                {
                    _isFax = base.GetIsFax();
                    Trace.Write("Entrou no 'else' e pegou se é fax ou não pelo método padrão (arquivo device).");
                }
            }
            catch
            {
                Trace.Write($"String de retorno do fax inválida. Valor: {IsFax.ToString()}");
                _isFax = base.GetIsFax();
            }
            return _isFax;
        }

        /// <summary>
        /// Faz leitura da variável String IsScan e a converte para bool.
        /// </summary>
        /// <returns>Boolean</returns>
        public override bool GetIsScan()
        {
            Trace.Write("Iniciando no método...");
            try
            {
                // Uses the same pattern as GetIsFax with a different vendor OID. The catch falls
                // back to the base implementation without logging anything.
                String valorRetorno = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.320.0");
                if (valorRetorno.ToLower() == "true")
                {
                    _isScan = true;
                    Trace.Write("Entrou no 'if isScan.ToLower() == \"true\"'!");
                }
                else
                {
                    _isScan = base.GetIsScan();
                    Trace.Write("Entrou no 'else' e pegou se é scan ou não pelo método padrão (arquivo device).");
                }
            }
            catch
            {
                _isScan = base.GetIsScan();
            }
            return _isScan;
        }
        #endregion

        #region GetTonerLevels
        /// <summary>
        /// Busca os percentuais de suprimentos da impressora.
        /// </summary>
        /// <returns>Retorna um objeto do tipo TonerLevels com os percentuais de suprimento da impressora.</returns>
        public override TonerLevels GetTonerLevels()
        {
            //Método utilizado para pegar os dados em GetTonerLevels para a impressora Okidata.
            //Data de Criação : 29/11/2013
            Trace.Write("Iniciando no método...");
            // Creates a new TonerLevels object on every call. A color with no matching supply
            // keeps whatever initial value TonerLevels gives it.
            _tonerLevels = new TonerLevels();
            // Rebuilds the supplies list from the device, so each call to GetTonerLevels costs a
            // full SNMP supply walk.
            _suppliesList = GetSuppliesList();
            foreach (Supply suply in _suppliesList)
            {
                // In the Printer MIB supply-type column, which the generic path reads into Type, 3
                // means toner. A supply whose type read failed gets 2 (unknown) and is skipped
                // here.
                if (suply.Type == 3)
                {
                    Trace.Write("Entrou no 'if suply.Type == 3'.");
                    // When two toner entries map to the same color, the later entry in the list
                    // overwrites the earlier one.
                    switch (suply.ColorantValue)
                    {
                        case Enum_TonerTypes.Black:
                            _tonerLevels.LevelTonerBlack = suply.Percent;
                            Trace.Write($"Entrou no 'case Enum_TonerTypes.Black'. O valor de 'level toner black' é: {_tonerLevels.LevelTonerBlack.ToString()}!");
                            break;
                        case Enum_TonerTypes.Cyan:
                            _tonerLevels.LevelTonerCyan = suply.Percent;
                            Trace.Write($"Entrou no 'case Enum_TonerTypes.Cyan'. O valor de 'level toner cyan' é: {_tonerLevels.LevelTonerCyan.ToString()}!");
                            break;
                        case Enum_TonerTypes.Magenta:
                            _tonerLevels.LevelTonerMagenta = suply.Percent;
                            Trace.Write($"Entrou no 'case Enum_TonerTypes.Magenta'. O valor de 'level toner magenta' é: {_tonerLevels.LevelTonerMagenta.ToString()}!");
                            break;
                        case Enum_TonerTypes.Yellow:
                            _tonerLevels.LevelTonerYellow = suply.Percent;
                            Trace.Write($"Entrou no 'case Enum_TonerTypes.Yellow'. O valor de 'level toner yellow' é: {_tonerLevels.LevelTonerYellow.ToString()}!");
                            break;
                        case Enum_TonerTypes.Unknown:
                            Trace.Write($"Entrou no 'case Enum_TonerTypes.Unknown'!");
                            break;
                        default:
                            break;
                    }
                }
            }
            return _tonerLevels;
        }

        #endregion

        #region GetSuppliesList
        /// <summary>
        /// Obtém a lista de consumíveis da impressora.
        /// Utiliza uma classe específica para buscar os consumíveis da impressora.
        /// </summary>
        /// <returns></returns>
        public override List<Supply> GetSuppliesList()
        {
            DebugWriter("Buscando suprimentos pelo fabricante específico Okidata.", IPAddress);
            IOkidataSuppliesBehavior KOSL = null;
            // Matches on the exact lowercased model. Some models share a helper: b6300 uses b6200,
            // c5950 and c610 use c5750, and es5460 uses Es2032.
            switch (Model.ToLower())
            {
                case "data corp b6200":
                    KOSL = new b6200(IPAddress, Community);
                    break;

                case "data corp b6300":
                    KOSL = new b6200(IPAddress, Community);
                    break;

                case "b430":
                    KOSL = new b430(IPAddress, Community);
                    break;

                case "c830":
                    KOSL = new c830(IPAddress, Community);
                    break;

                case "b930":
                    KOSL = new b930(IPAddress, Community);
                    break;

                case "b4600":
                    KOSL = new b4600(IPAddress, Community);
                    break;

                case "b4350":
                    KOSL = new b4350(IPAddress, Community);
                    break;

                case "c5750":
                    KOSL = new c5750(IPAddress, Community);
                    break;

                case "c5950":
                    KOSL = new c5750(IPAddress, Community);
                    break;

                case "c610":
                    KOSL = new c5750(IPAddress, Community);
                    break;

                case "es2032":
                    KOSL = new Es2032(IPAddress, Community);
                    break;

                case "es5460":
                    KOSL = new Es2032(IPAddress, Community);
                    break;

                default:
                    break;
            }

            // A helper that returns normally ends the method with its list. A helper that throws
            // only adds a note to FeedBack, and the generic walk below runs instead.
            try
            {
                if (KOSL != null)
                {
                    _suppliesList = KOSL.GetSuppliesList();
                    return _suppliesList;
                }
            }
            catch (Exception ex)
            {
                FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao buscar contadores especificos por modelo. Description: " + ex.Message;
            }

            // Generic path, built in several passes over the same Supply objects. Each pass fills
            // one property and handles its own failures.
            _suppliesList = new List<Supply>();
            #region Suprimento - Descrição
            //Cada número abaixo equivale a uma linha de suprimento.
            //Exemplo: .1.3.6.1.2.1.43.11.1.1.6.1.1 = Equivale ao Suprimento ID 1 (Black)
            //         .1.3.6.1.2.1.43.11.1.1.6.1.2 = Equivale ao Suprimento ID 2 (Yellow)
            //         .1.3.6.1.2.1.43.11.1.1.6.1.3 = Equivale ao Suprimento ID 3 (Magenta)
            //         .1.3.6.1.2.1.43.11.1.1.6.1.4 = Equivale ao Suprimento ID 4 (Cyan)

            string baseOID_1 = ".1.3.6.1.2.1.43.11.1.1.6.1."; //Descrição do Consumível.
            // SNMP table rows are numbered from 1. The loop walks descriptions 1, 2, 3 and so on
            // until a read throws or returns an empty description.
            int base1_Id = 1;
            while (true)
            {
                Supply so = new Supply();
                try
                {
                    so.Description = Snmp.ReadOID(IPAddress, Community, baseOID_1 + base1_Id.ToString());
                    // Replaces the three listed characters in the description. Note that this
                    // turns every "?" into "ç".
                    so.Description = so.Description.Replace("?", "ç")
                                                   .Replace("‡", "ç")
                                                   .Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }

                // An empty description stops the walk. A device with rows 1, 2 and 4 therefore
                // yields only rows 1 and 2.
                if (so.Description.Length == 0) break; //Indica que não há mais suprimentos de cores substituíveis.
                _suppliesList.Add(so);
                base1_Id++;
            }
            #endregion

            #region Suprimento - Índice da Cor
            string baseOID_2 = ".1.3.6.1.2.1.43.11.1.1.3.1."; //Índice da Cor do Suprimento.
            for (int i = 0; i < _suppliesList.Count; i++)
            {
                Supply so = _suppliesList[i];
                try
                {
                    // List position i is read at SNMP row i+1, which relies on the rows being
                    // contiguous from 1, exactly as the description walk collected them. A failed
                    // or non-numeric read stores 0.
                    so.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, baseOID_2 + Convert.ToString(i + 1)));
                }
                catch
                {
                    so.ColorantIndex = 0; //Pode ser que o(s) índice(s) da cor(s) seja(m) depois da lista de cores suportados.
                }
            }
            #endregion

            #region Suprimento - Tipo da Cor
            string baseOID_3 = ".1.3.6.1.2.1.43.12.1.1.4.1."; //Tipo da Cor do Suprimento.
            for (int i = 0; i < _suppliesList.Count; i++)
            {
                Supply so = _suppliesList[i];               
                try
                {
                    // A colorant index of 0 means no colorant row is linked to this supply, so the
                    // read is skipped and the color is Unknown.
                    if (so.ColorantIndex == 0)
                        so.ColorantValue = Enum_TonerTypes.Unknown;
                    else
                    {
                        //.1.3.6.1.2.1.43.12.1.1.4.1.(Index) = "COLOR_NAME, \ INTENSITY, \ TYPE_OF_COLOR_TECHNOLOGY "
                        var resultSnmpa = Snmp.ReadOID(IPAddress, Community, baseOID_3 + so.ColorantIndex.ToString());
                        // Uses a case-insensitive substring test, checked in this order: yellow,
                        // magenta, cian or cyan, then black. For example, "Black" becomes Black. A
                        // name that matches none of these leaves ColorantValue unchanged.
                        if (resultSnmpa.ToLower().IndexOf("yellow") > -1)
                        {
                            so.ColorantValue = Enum_TonerTypes.Yellow;
                        }
                        else if (resultSnmpa.ToLower().IndexOf("magenta") > -1)
                        {
                            so.ColorantValue = Enum_TonerTypes.Magenta;
                        }
                        else if (resultSnmpa.ToLower().IndexOf("cian") > -1 || resultSnmpa.ToLower().IndexOf("cyan") > -1)
                        {
                            so.ColorantValue = Enum_TonerTypes.Cyan;
                        }
                        else if (resultSnmpa.ToLower().IndexOf("black") > -1)
                        {
                            so.ColorantValue = Enum_TonerTypes.Black;
                        }
                    }
                }
                catch
                {
                    so.ColorantValue = Enum_TonerTypes.Unknown;
                }
            }
            #endregion
            #region Suprimento - Máxima Capacidade
            //As linhas a seguir são Oids fornecidos pela Okidata que nos permitem verificar de forma mais detalhada e correta as informações necessárias.
            string baseOID_5a = ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.100."; //Esta Oid informa a Máxima Capacidade de suprimento (Máxima Páginas)
            // baseOID_5b is the vendor level column used in the level pass. baseOID_5c is the
            // standard Printer MIB supply-type column used in the type pass.
            string baseOID_5b = ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.3."; //Esta Oid informa qual o valor atualmente disponível em suprimentos (Páginas já impressas)
            string baseOID_5c = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            for (int i = 0; i < _suppliesList.Count; i++)
            {
                Supply so = _suppliesList[i];
                try
                {
                    // Vendor maximum capacity is tried first. Unit is set here only provisionally,
                    // because the level pass below overwrites it whenever a level read succeeds.
                    so.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, baseOID_5a + Convert.ToString(i + 1)));
                    so.Unit = 7;
                }
                catch
                {
                    try
                    {
                        // Falls back to the standard maximum-capacity column. If both reads fail,
                        // the value is -2.
                        so.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.11.1.1.8.1." + Convert.ToString(i + 1)));
                        so.Unit = 19;
                    }
                    catch
                    {
                        so.MaxCapacity = -2;
                    }
                }
            }
            #endregion

            #region Suprimento - Tipo do Suprimento
            //Documentação .1.3.6.1.2.1.43.11.1.1.5 pode nos trazer o Tipo do Suprimento.
            for (int i = 0; i < _suppliesList.Count; i++)
            {
                Supply so = _suppliesList[i];
                try
                {
                    // Reads the standard supply type. A failed read defaults to 2, which the
                    // Printer MIB uses for unknown, so GetTonerLevels ignores that supply.
                    so.Type = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, baseOID_5c + Convert.ToString(i + 1)));
                }
                catch
                {
                    so.Type = 2;
                }
            }
            #endregion

            #region Suprimento - Nível do Suprimento
            //Esta Oid informa qual o valor atualmente disponível em suprimentos (Páginas já impressas)
            for (int i = 0; i < _suppliesList.Count; i++)
            {
                Supply so = _suppliesList[i];
                try
                {
                    // If the vendor level read succeeds, Unit becomes 19 (percent in the Printer
                    // MIB unit codes). The level is then used as a percentage as it stands.
                    so.Level = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, baseOID_5b + Convert.ToString(i + 1)));
                    so.Unit = 19;
                }
                catch
                {
                    try
                    {
                        // Falls back to the standard level column with Unit 7 (impressions), so
                        // the percentage has to be calculated later.
                        so.Level = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.11.1.1.9.1." + Convert.ToString(i + 1)));
                        so.Unit = 7;
                    }
                    catch
                    {
                        // If both level reads fail, the level is -2 and Unit keeps the value set
                        // during the capacity pass.
                        so.Level = -2;
                    }
                }
            }
            #endregion

            #region Suprimento - CalcStatus e DateTimeRead
            for (int i = 0; i < _suppliesList.Count; i++)
            {
                Supply so = _suppliesList[i];
                // Percent-unit supplies copy Level straight into Percent; for example, a vendor
                // level of 80 gives Percent 80. Every other unit goes through CalcStatusSupply.
                if (so.Unit != 19) //Entra aqui se o Unit da variável de retorno for diferente de 19
                {
                    so.CalcStatusSupply();
                }
                else
                {
                    so.Percent = so.Level;
                }

                // Stamps each supply with the local read time.
                so.DateTimeRead = DateTime.Now;
            }
            #endregion
            return _suppliesList;
        }
        #endregion

        #region GetCounters
        /// <summary>
        /// Obtém os contadores da impressora.
        /// </summary>
        /// <returns></returns>
        public override List<Counter> GetCountersList()
        {
            Trace.Write("Iniciando no método...");
            // Starts with an empty list so that the rule helper's result is the only content
            // before the generic read runs.
            CountersList = new List<Counter>();

            IOkidataCountersBehavior ROL = null;
            // Exact lowercased model match, where several models share one rule class. Both "ml
            // 1032ps" and "ml1032ps" are accepted. Unlisted models get no rule class.
            switch (Model.ToLower())
            {
                #region Rule_Z015
                case "mc860":
                case "es8460":
                    Trace.Write("Entrou na regra da 'Z015'!");
                    ROL = new Z015(IPAddress, Community);
                    break;
                #endregion

                #region Rule_Z016
                case "c710":
                case "b410":
                case "b420":
                case "b430":
                case "b440":
                case "c610":
                    Trace.Write("Entrou na regra da 'Z016'!");
                    ROL = new Z016(IPAddress, Community);
                    break;
                #endregion

                #region Rule_Z001
                case "c7400":
                case "c7200":
                case "c9400":
                case "c9200":

                case "ml 1032ps":
                case "ml1032ps":
                case "c7500":
                case "c7550":
                case "c7300":
                case "c7363":
                case "c9500":
                case "c9300":

                case "b4300":
                case "b4200":
                case "b4350":
                case "b4250":
                    Trace.Write("Entrou na regra da 'Z001'!");
                    ROL = new Z001(IPAddress, Community);
                    break;
                #endregion

                #region Rule_Z013
                case "c830":
                case "es4140":
                    Trace.Write("Entrou na regra da 'Z013'!");
                    ROL = new Z013(IPAddress, Community);
                    break;
                #endregion

                #region Rule_Z005
                case "c5100":
                case "c5300":
                case "c5200":
                case "c5150":
                case "c3200":

                case "c5510":
                case "c5250":
                case "c3100":

                case "c5400":
                case "c5540":
                case "c5450":
                    Trace.Write("Entrou na regra da 'Z005'!");
                    ROL = new Z005(IPAddress, Community);
                    break;
                #endregion

                default:
                    Trace.Write("Entrou no 'default'!");
                    ROL = null;
                    break;
            }

            try
            {
                if (ROL != null)
                {
                    
                    // The list from the rule class is stored here, but the assignment after the
                    // try block replaces it in every path that reaches it. The list returned is
                    // therefore the one built by GetCountersListDefault.
                    CountersList = ROL.GetCounterssList();

                    //Chamando novamente o método GetCountersListDefault, para atualizar a 'lista de contadores'.
                    //Isto se faz necssário, pois, pode ser que nem todas as informações dos contadores foram obtidas pelas regras específicas. Sendo capturado algumas pelas regras específicas e outras pela forma genérica.
                }
            }
            catch (Exception ex)
            {
                // A rule class that throws only appends the thread id and message to FeedBack. The
                // generic read still runs afterwards.
                FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao buscar contadores especificos por modelo. Description: " + ex.Message;
            }

            CountersList = GetCountersListDefault();
            return CountersList;
        }

        private List<Counter> GetCountersListDefault()
        {
            // Each counter is added only when its Total is above zero. Otherwise a note is
            // appended to FeedBack, so the list can be empty.
            List<Counter> lstCounters = new List<Counter>();
            int total = 0;
            bool result = false;

            #region Counter Impressora Okidata Geral
            Counter co_General = new Counter(CounterType.General);
            // A failed parse leaves the counter field unassigned, because total is only copied
            // when TryParse succeeds.
            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out total);
            if (result)
            {
                co_General.Total = total;
                // Mono starts equal to the standard lifetime page count and is replaced below if
                // the vendor mono read parses. For example, life 1000, color 300 and mono 700 give
                // Total 1000, Color 300 and Mono 700. If only the mono read fails, Mono stays
                // 1000.
                co_General.Mono = co_General.Total;
            }

            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.140.0"), out total);
            if (result)
                co_General.Color = total;

            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.130.0"), out total);
            if (result)
                co_General.Mono = total;

            // Unlike the counters that follow, the general Total is not rebuilt from Mono + Color,
            // so it remains the standard lifetime count.
            if (co_General.Total > 0)
            {
                lstCounters.Add(co_General);
            }
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao ler o contador Geral Oki.";
            #endregion

            #region Counter Impressora Okidata A3 Copy
            Counter coA3_Copy = new Counter(CounterType.A3Copy);

            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.170.1.14.1"), out total);
            if (result)
                coA3_Copy.Color = total;

            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.170.1.16.1"), out total);
            if (result)
                coA3_Copy.Mono = total;

            // The size counters derive Total as Mono + Color. For example, 20 mono and 5 color
            // give 25, and a failed half adds whatever the counter already held.
            coA3_Copy.Total = coA3_Copy.Mono + coA3_Copy.Color;

            if (coA3_Copy.Total > 0)
            {
                lstCounters.Add(coA3_Copy);
            }
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar o contador A3 Copy Oki.";
            #endregion

            #region Counter Impressora Okidata A4 Copy
            Counter coA4_Copy = new Counter(CounterType.A4Copy);

            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.170.1.15.1"), out total);
            if (result)
                coA4_Copy.Color = total;

            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.170.1.17.1"), out total);
            if (result)
                coA4_Copy.Mono = total;

            coA4_Copy.Total = coA4_Copy.Mono + coA4_Copy.Color;

            if (coA4_Copy.Total > 0)
            {
                lstCounters.Add(coA4_Copy);
            }
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar o contador A4 Copy Oki.";
            #endregion

            #region Counter Impressora Okidata A3 Print
            Counter coA3_Print = new Counter(CounterType.A3Print);
            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.170.1.18.1"), out total);
            if (result)
                coA3_Print.Color = total;

            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.170.1.20.1"), out total);
            if (result)
                coA3_Print.Mono = total;

            coA3_Print.Total = coA3_Print.Mono + coA3_Print.Color;
            if (coA3_Print.Total > 0)
            {
                lstCounters.Add(coA3_Print);
            }
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar o contador A3 Print Oki.";
            #endregion

            #region Counter Impressora Okidata A4 Print
            Counter coA4_Print = new Counter(CounterType.A4Print);
            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.170.1.19.1"), out total);
            if (result)
                coA4_Print.Color = total;

            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.170.1.21.1"), out total);
            if (result)
                coA4_Print.Mono = total;

            coA4_Print.Total = coA4_Print.Mono + coA4_Print.Color;
            if (coA4_Print.Total > 0)
            {
                lstCounters.Add(coA4_Print);
            }
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar o contador A4 Print Oki.";
            #endregion

            #region Counter Impressora Okidata A4 FaxReceived
            Counter coA4_Fax = new Counter(CounterType.A4FaxReceived);
            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.170.1.23.1"), out total);
            // The fax-received counters use only Total, with no mono or color split.
            if (result)
                coA4_Fax.Total = total;

            if (coA4_Fax.Total > 0)
            {
                lstCounters.Add(coA4_Fax);
            }
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar o contador A4 Fax Oki.";
            #endregion

            #region Counter Impressora Okidata A3 FaxReceived
            Counter coA3_Fax = new Counter(CounterType.A3FaxReceived);
            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.170.1.22.1"), out total);
            if (result)
                coA3_Fax.Total = total;

            if (coA3_Fax.Total > 0)
            {
                lstCounters.Add(coA3_Fax);
            }
            else FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar o contador A3 Fax Oki.";
            #endregion

            #region Counter Impressora Okidata Scan
            Counter coScan = new Counter(CounterType.Scan);
            // The first scan read uses an Okidata OID. The fallback in the else branch uses an OID
            // under a different enterprise prefix and stores the value as Mono as well as Total.
            result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2001.1.1.4.2.1.3.10.0"), out total);
            if (result)
                coScan.Total = total;

            if (coScan.Total > 0)
            {
                lstCounters.Add(coScan);
                Trace.Write($"Contador Scan lido: {coScan.Total.ToString()}");
            }
            else
            {
                Trace.Write($"Entrou no 'else' porque não conseguiu obter nenhum dado de scan com a MIB anterior!");
                result = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.1129.2.3.50.1.3.21.6.1.8.1.4"), out total);
                if (result)
                {
                    coScan.Mono = total;
                    coScan.Total = coScan.Mono;
                }

                if (coScan.Total > 0)
                {
                    lstCounters.Add(coScan);
                    Trace.Write($"Contador Scan lido: {coScan.Total.ToString()}");
                }
                else
                {
                    FeedBack = FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar o contador Scan Oki.";
                }
            }
            #endregion
            // The list order is General, A3 Copy, A4 Copy, A3 Print, A4 Print, A4 Fax, A3 Fax,
            // Scan, with every zero counter left out.
            return lstCounters;
        }
        #endregion
    }
}
