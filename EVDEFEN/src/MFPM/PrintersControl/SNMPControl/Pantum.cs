/*
 * Adapts Pantum printers to the shared Device base. It reads the model over SNMP and picks a model
 * class from it: PantumBM5100FDW for that model, and PantumP2500W otherwise in the supplies and
 * counters paths. The model class then provides the supply and counter data. GetModel, LoadModel,
 * GetSuppliesList and GetCountersList each re-read the model OID, while GetStatus relies on the
 * Model and _objModel values left by earlier calls. Status combines an SNMP alert level with the
 * status text scraped from the device's web page by a headless browser. Supply reading falls back
 * in order from the model class, to a walk of the standard printer MIB, to the base
 * implementation. Errors in model setup and supply reading are appended to FeedBack, tagged with
 * the managed thread ID.
 */
namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    using EVDEFEN.Commons.Core.EnumsControl;
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.MFPM.Class;
    using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.PantumModelsRules;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using PuppeteerSharp;
    using System.Windows.Forms;

    /// <summary>
    /// Representa uma impressora Pantum
    /// Exibe informações do Status na web da pantum
    /// </summary>
    public class Pantum : Device
    {
        /// <summary>
        /// Holds the model-specific helper. LoadModel and GetCountersList set it, and GetStatus
        /// casts it to PantumBM5100FDW. Inside GetCountersList it briefly holds the model string
        /// before the switch replaces it.
        /// </summary>
        private object _objModel = null;
        /// <summary>
        /// Filled by GetTonerLevels on its first call and reused by later calls on the same
        /// instance.
        /// </summary>
        private List<Supply> _sList = null;         //Lista de supplies para ser usada para os níveis de toner, drum
        protected Trace _trace = null;


        /// <summary>
        /// Inicializar os objetos
        /// </summary>
        public Pantum()
        {
            this.Manufacturer = Enum_Manufacturers.pantum;

        }


        private Trace Trace
        {
            get
            {
                // Created on first access, so it uses TraceFolder and IPAddress as they are at
                // that moment rather than at construction.
                if (_trace == null)
                {
                    TraceManager.Initialize("SOFTWARE\\EVDEFEN\\MFPM");
                    _trace = TraceManager.GetInstance(this.TraceFolder, "Device - Pantum - " + this.IPAddress);
                }

                return _trace;
            }
        }


        /// <summary>
        /// Recupera o model da impressora
        /// Model = OID que retorna "BM5100FDW"
        /// </summary>
        /// <returns></returns>
        public override string GetModel()
        {
            Trace.Write("Iniciando no método...");
            
            //Buscando o model
            this.Model = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.40093.6.1.1");

            Trace.Write("Modelo da impressora encontrado! O modelo desta Pantum é: " + this.Model);

            //Configurar a class de regras
            if (this.Model.Trim().Length > 0)
            {
                this.Model = Model;
                LoadModel();

                return this.Model;
            }

            return this.Model;
        }


        /// <summary>
        /// Atribui a variável de instância para uma class especializada
        /// Model = BM5100FDW
        /// </summary>
        private void LoadModel()
        {
            try
            {
                Trace.Write("Iniciando no método...");

                // The OID is read again here instead of reusing the value GetModel just stored, so
                // Model reflects this second reply.
                this.Model = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.40093.6.1.1");

                Trace.Write("Modelo da impressora encontrado! O modelo desta Pantum é: " + this.Model);

                // The comparison is lowercase, so "BM5100FDW" matches. Any other model leaves
                // _objModel unchanged, which is null on the first call.
                switch (this.Model.ToLower())
                {
                    case "bm5100fdw":   //Type00

                        Trace.Write("Entrou no 'bm5100fdw'...");

                        _objModel = new PantumBM5100FDW(this.IPAddress, this.Community);

                        break;
                }
            }
            catch (Exception ex)
            {
                // On failure the helper is cleared, and the message is appended to FeedBack
                // instead of being thrown.
                this.FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao construir a classe de customização. Descrição: " + ex.Message;
                _objModel = null;
            }
        }


        /// <summary>
        /// Retorna o numero de série do modelo da impressora
        /// SerialNumber = OID que retorna "JQG43S005126"
        /// </summary>
        /// <returns></returns>
        public override string GetSerialNumber()
        {
            Trace.Write("Iniciando no método...");
            
            string serial = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.40093.6.1.2");
            // The raw SNMP reply is passed through ClearSerialNumber before it is logged and
            // returned.
            serial = ClearSerialNumber(serial);

            Trace.Write("Número de série da impressora encontrado! A série desta Pantum é: " + serial);
            this.FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Serial desta impressora: " + serial;
            return serial;
        }


        /// <summary>
        /// Recuperar o nível da impressora
        /// Nível = OID que retorna 1
        /// </summary>
        /// <returns></returns>
        private Enum_AlertsLevels GetStatusNivel()
        {
            Enum_AlertsLevels nivel;

            // Unlike the other OIDs in this class, this one is written without a leading dot.
            string statusNivel = Snmp.ReadOID(this.IPAddress, this.Community, "1.3.6.1.4.1.40093.1.1.3.9");

            Trace.Write("'statusNivel: '" + statusNivel);

            //Verifica se o Status Nivel é 3
            if (statusNivel == "3")
            {
                //Erro
                nivel = Enum_AlertsLevels.Nivel_Red;
            }
            //Verifica se o Status Nivel é 5
            else if (statusNivel == "5")
            {
                //Aviso
                nivel = Enum_AlertsLevels.Nivel_Yellow;
            }
            else
            {
                nivel = Enum_AlertsLevels.Nivel_Green;
            }

            Trace.Write("nivel: " + nivel);

            return nivel;
        }


        /// <summary>
        /// Retorna o status da impressora lido na página web
        /// </summary>
        /// <param name="nivel2"></param>
        /// <param name="status2"></param>
        /// <returns></returns>
        public async Task<string> GetWebStatus(Enum_AlertsLevels nivel2, string status2)
        {
            Trace.Write("Iniciando no método...");

            string url = "http://" + this.IPAddress + "/index.html";

            Trace.Write("A url da web dessa impressora é: " + url);


            // The installed browser; nothing is downloaded.
            LaunchOptions opcoes = new LaunchOptions { Headless = true, ExecutablePath = Utils.FindBrowser(string.Empty), Args = Utils.BrowserArgs };

            using (var browser = await Puppeteer.LaunchAsync(opcoes))
            {
                using (var page = await browser.NewPageAsync())
                {
                    Trace.Write("Página criada! (" + page + ")");
                    await page.GoToAsync(url);
                    // Waits until the status element exists on the page. If it never appears,
                    // Puppeteer throws a timeout and no status string is returned.
                    await page.WaitForSelectorAsync("#omPrinterStatus_v");
                    // Returns the element's text exactly as rendered, with no trimming.
                    var printerStatus = await page.EvaluateFunctionAsync<string>("() => document.querySelector('#omPrinterStatus_v').textContent");

                    Trace.Write("Status da impressora encontrado! O status desta Pantum é: " + printerStatus);

                    if (printerStatus != null)
                    {
                        string status = printerStatus.ToString();
                        // The browser is closed explicitly before returning, and the using blocks
                        // dispose the page and browser again on exit.
                        await browser.CloseAsync();
                        return status;
                    }

                    else
                    {
                        
                        string status ="";
                        await browser.CloseAsync();
                        return status;
                    }

                }
            }
            
        }

        /// <summary>
        /// Recupera o status da impressora através do OID apropriado (cada fabricante tem seu próprio OID)
        /// Nivel == OID que retorna 1,
        /// Status == Mensagem do status da impressora
        /// </summary>
        /// <param name="nivel"></param>
        /// <param name="status"></param>
        public override void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
            Trace.Write("Iniciando no método...");

            // This comparison is case-sensitive, unlike the one in LoadModel. The first case also
            // needs _objModel to already hold a PantumBM5100FDW, set by an earlier call to
            // LoadModel or GetCountersList.
            switch (this.Model)
            {
                case "BM5100FDW":   //Type00

                    Trace.Write("Entrou no 'BM5100FDW'...");

                    var teste2 = ((PantumBM5100FDW)_objModel).GetWebStatus(nivel, status);
                    nivel = GetStatusNivel();
                    // Result blocks the calling thread until the web read completes, and any
                    // failure surfaces wrapped in an AggregateException.
                    status = teste2.Result;

                    break;

                default:

                    Trace.Write("Entrou no 'default'...");

                    nivel = GetStatusNivel();
                    // On this path only nivel is assigned from the call above; status keeps the
                    // value the caller passed in.
                    GetWebStatus(nivel, status);
                    break;
            }

        }

        /// <summary>
        /// Recuperar o DrumUnit (OID que retorna o nível da drum do toner em porcentagem)
        /// Nivel Drum = OID que retorna 25
        /// </summary>
        /// <returns></returns>
        public override int GetDrumUnit()
        {
            Trace.Write("Iniciando no método...");

            string imgDrum = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.40093.8.1.4");

            Trace.Write("DrumUnit encontrado! O 'drumUnit' desta Pantum é: " + imgDrum);
            // Int32.Parse throws on a non-numeric reply, and nothing here catches it. For example,
            // a reply of "25" gives 25.
            return Int32.Parse(imgDrum);
        }


        /// <summary>
        /// Recuperar o nível da fuser unit
        /// </summary>
        /// <returns></returns>
        public override int GetFuserUnit()
        {
            return 0;
        }


        /// <summary>
        /// Recuperar o nível do laser
        /// </summary>
        /// <returns></returns>
        public override int GetLaserUnit()
        {
            return 0;
        }


        /// <summary>
        /// Recuperar o nível do toner
        /// </summary>
        /// <returns></returns>
        public override TonerLevels GetTonerLevels()
        {
            Trace.Write("Iniciando no método...");

            // A fresh TonerLevels object is built on each call, but it is filled from the cached
            // supply list.
            _tonerLevels = new TonerLevels();

            if (_sList == null)
            {
                _sList = GetSuppliesList();
            }

            // Unknown colourants are skipped. If two supplies share a colour, the later one
            // overwrites the earlier.
            foreach (Supply st in _sList)
            {
                if (st.ColorantValue == Enum_TonerTypes.black)
                {
                    _tonerLevels.LevelTonerBlack = st.Percent;
                }
                else if (st.ColorantValue == Enum_TonerTypes.cyan)
                {
                    _tonerLevels.LevelTonerCyan = st.Percent;
                }
                else if (st.ColorantValue == Enum_TonerTypes.magenta)
                {
                    _tonerLevels.LevelTonerMagenta = st.Percent;
                }
                else if (st.ColorantValue == Enum_TonerTypes.yellow)
                {
                    _tonerLevels.LevelTonerYellow = st.Percent;
                }
            }

            Trace.Write("Nível de toner 'black' encontrado! O nível é: " + _tonerLevels.LevelTonerBlack.ToString());
            Trace.Write("Nível de toner 'cyan' encontrado! O nível é: " + _tonerLevels.LevelTonerCyan.ToString());
            Trace.Write("Nível de toner 'magenta' encontrado! O nível é: " + _tonerLevels.LevelTonerMagenta.ToString());
            Trace.Write("Nível de toner 'yellow' encontrado! O nível é: " + _tonerLevels.LevelTonerYellow.ToString());

            return _tonerLevels;
        }


        /// <summary>
        /// Retorna a lista de suprimentos atraves de específicação do modelo
        /// </summary>
        /// <returns></returns>
        public override List<Supply> GetSuppliesList()
        {
            Trace.Write("Iniciando no método...");

            IPantumSupplyBehavior objModel = null;

            //Buscando o model
            string model = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.40093.6.1.1");

            Trace.Write("Modelo da impressora encontrado! O modelo desta Pantum é: " + model);

            // An exact, case-sensitive match. Any other reply, including a lowercase model name,
            // selects PantumP2500W.
            switch (model)
            {
                case "BM5100FDW":

                    Trace.Write("Entrou no 'BM5100FDW'");

                    objModel = new PantumBM5100FDW(this.IPAddress, this.Community);
                    break;

                default:

                    Trace.Write("Entrou no 'default'");

                    objModel = new PantumP2500W(this.IPAddress, this.Community);
                    Trace.Write("'iSupplies': " + objModel);
                    break;

            }


            try
            {
                // The model class's list is returned as is, even when it is empty. If the model
                // class throws, the error goes to FeedBack and the generic walk below runs
                // instead.
                if (objModel != null)
                    return objModel.GetSuppliesList();
            }
            catch (Exception ex)
            {
                this.FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao buscar os supplies específicos por modelo. Description: " + ex.Message;
            }






            List<Supply> sList = new List<Supply>();

            try
            {
                // Tries supply indexes 1 through 19 and stops early at the first blank or
                // unreadable entry.
                for (int i = 1; i < 20; i++)
                {
                    string supDescription = null;
                    int supPercent = -1;

                    try
                    {
                        // The index is appended directly to the text, so i = 1 reads
                        // ".1.3.6.1.2.1.43.12.1.1.4.11" and i = 12 reads
                        // ".1.3.6.1.2.1.43.12.1.1.4.112".
                        supDescription = Snmp.ReadOID(this.IPAddress, this.Community, ".1.3.6.1.2.1.43.12.1.1.4.1" + i.ToString()).ToString();

                        // A blank description ends the walk, so any supply after a gap is never
                        // read.
                        if (supDescription.Trim() == "")
                        {
                            Trace.Write("sem description");
                            break;
                        }


                        // The percent OID is built the same way; for example, i = 3 reads
                        // ".1.3.6.1.4.1.40093.6.3.13".
                        supPercent = Convert.ToInt32(Snmp.ReadOID(this.IPAddress, this.Community, ".1.3.6.1.4.1.40093.6.3.1" + i.ToString()));

                    }
                    catch
                    {
                        // Any read or conversion failure also stops the walk. Supplies collected
                        // before the failure are kept.
                        Trace.Write("nao pegou a descrição e a porcentagem dos suprimentos");
                        break;
                    }

                    Supply st = new Supply();
                    // Colour is matched by substring in Portuguese, English or Spanish words,
                    // tested in the order yellow, magenta, cyan, black. For example, "Toner Preto"
                    // becomes black.
                    if (supDescription.ToLower().IndexOf("amarelo") > -1 || supDescription.ToLower().IndexOf("yellow") > -1 || supDescription.ToLower().IndexOf("amarillo") > -1)
                        st.ColorantValue = Enum_TonerTypes.yellow;
                    else if (supDescription.ToLower().IndexOf("magenta") > -1)
                        st.ColorantValue = Enum_TonerTypes.magenta;
                    else if (supDescription.ToLower().IndexOf("ciano") > -1 || supDescription.ToLower().IndexOf("cyan") > -1 || supDescription.ToLower().IndexOf("cian") > -1)
                        st.ColorantValue = Enum_TonerTypes.cyan;
                    else if (supDescription.ToLower().IndexOf("preto") > -1 || supDescription.ToLower().IndexOf("black") > -1 || supDescription.ToLower().IndexOf("negro") > -1)
                        st.ColorantValue = Enum_TonerTypes.black;
                    else
                        st.ColorantValue = Enum_TonerTypes.unknow;

                    st.DateTimeRead = DateTime.Now;
                    st.Description = supDescription;
                    // Only Percent comes from the device. Level and MaxCapacity are set to -1 and
                    // the part and serial numbers are left empty.
                    st.Level = -1;
                    st.Percent = supPercent;
                    st.MaxCapacity = -1;
                    st.PartNumber = "";
                    st.SerialNumber = "";

                    // Any supply whose description does not mention toner is typed as DrumUnit,
                    // including ones with an unknown colour.
                    if (supDescription.ToLower().IndexOf("toner") > -1 || supDescription.ToLower().IndexOf("tóner") > -1)
                        st.Type = Enum_SupplyTypes.Toner;
                    else
                        st.Type = Enum_SupplyTypes.DrumUnit;

                    sList.Add(st);
                }
            }
            catch
            {
                // Reached only for failures outside the per-index try, such as an error while
                // building a Supply.
                return base.GetSuppliesList();
            }

            // An empty walk, for example a blank description at index 1, also falls back to the
            // base implementation.
            if (sList.Count == 0)
                return base.GetSuppliesList();



            return sList;
        }


        /// <summary>
        /// Retorna a lista de contadores através de específicação do modelo
        /// </summary>
        /// <returns></returns>
        public override List<Counter> GetCountersList()
        {
            Trace.Write("Iniciando no método...");

            CountersList = new List<Counter>();

            //Buscando o model
            this.Model = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.40093.6.1.1");

            // The model string is stored here only briefly; the switch below always replaces it
            // with a helper object.
            _objModel = this.Model;

            string model = "";
            model = this.Model.ToLower();

            Trace.Write("Modelo da impressora encontrado! O modelo desta Pantum é: " + model);

            // A lowercase comparison. Every model other than bm5100fdw is handled by PantumP2500W.
            switch (model)
            {
                case "bm5100fdw":   //Type00

                    Trace.Write("Entrou no 'bm5100fdw'...");

                    _objModel = new PantumBM5100FDW(this.IPAddress, this.Community);
                    break;

                default:

                    Trace.Write("Entrou no 'default'...");

                    _objModel = new PantumP2500W(this.IPAddress, this.Community);
                    break;

            }

            // The cast requires both model classes to implement IPantumCounterBehavior. The model
            // class's list replaces CountersList entirely.
            CountersList = ((IPantumCounterBehavior)this._objModel).GetCountersList();
            Trace.Write("'base.CountersList': " + base.CountersList);

            return CountersList;
        }
    }
}
