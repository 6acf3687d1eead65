/*
 * Represents one networked device, addressed by IP, and fills in its model, firmware, serial
 * number, MAC text, counters, supplies, scan/color flags and status. Model, serial, firmware and
 * MAC come from scraping the device's HTTP pages with HtmlAgilityPack. Counters, supplies, scan,
 * color and status are delegated to the deviceModel field. That field is assigned by
 * GetCountersList, so GetSuppliesList, GetIsScan, GetIsColor and GetStatus return empty or default
 * results until GetCountersList has run once. The isCollectByHML flag is raised by the constructor
 * path for unknown devices and cleared once GetModel scrapes a model without throwing.
 */
using HtmlAgilityPack;
using EVDEFEN.Commons.Core.EnumsControl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;



namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class Honeywell : Device
    {
        #region variable_declaration

        private string _device_NormalHTML;
        private string _device_FieryHTML;
        private string _counters_NormalHTML;
        private string _counters_FieryHTML;
        private AutoResetEvent _autoEvent;


        #region Instances
        #endregion

        #region Construtores
        /// <summary>
        /// Receives the per-model handler that the delegating getters use; it stays null until
        /// GetCountersList assigns it, and SetModel's identified branch also assigns it.
        /// </summary>
        IDeviceModel deviceModel = null;
        #endregion

        #region Inicializations
        #endregion

        #region Propetries
        #endregion

        #region Variables
        string _model = "";
        bool isUnknown = false;
        /// <summary>
        /// Reported by GetIsCollectByHml; SetModel sets it to true, and GetModel resets it to false
        /// after LoadModel returns without throwing.
        /// </summary>
        bool isCollectByHML = false;
        #endregion

        #region Methods

        #endregion Methods
        #endregion variable_declaration
        public Honeywell(string ipAddress, bool isUnknown = false)
        {

            this.IPAddress = ipAddress;
            this.isUnknown = isUnknown;
            this.Manufacturer = Enum_Manufacturers.Honeywell;

            // Only unknown devices resolve their model and firmware at construction; SetFirmware
            // must follow SetModel because it reads the deviceModel that SetModel may assign.
            if (isUnknown)
            {
                //modelo
                this.SetModel();
                this.SetFirmware();
            }
        }
        private void SetModel()
        {

            // Resetting _model to null means the unknown branch below always takes the null case,
            // leaving deviceModel unset, so the constructor's SetFirmware call returns false.
            this._model = null;
            var deviceModel = default(IDeviceModel);
            EVDEFEN.Commons.Core.TraceControl.TraceManager.Initialize("SOFTWARE\\EVDEFEN\\MFPM");
            var trace = EVDEFEN.Commons.Core.TraceControl.TraceManager.GetInstance(this.TraceFolder, "Device - Honeywell - " + this.IPAddress);
            trace.Write("[BUSCANDO UM MODELO HONEYWELL]");
            if (this.isUnknown)
            {
                trace.Write("Modelo não possui MIB ou impressora não existe");

                isCollectByHML = true;
                if (this._model == null)
                    deviceModel = null;
                else
                {
                    trace.Write("Modelo encontrado");

                    trace.Write("[MODELO]: " + this._model);

                }

            }
            else
            {

                trace.Write("Modelo identificado");

                trace.Write("[MODELO]: " + this._model);
                // The trace line above records _model before this call refreshes it from the
                // device.
                this._model = base.GetModel();



                deviceModel = new HoneywellModelDefault(this.IPAddress, this._trace);


            }

            if (deviceModel != null)
                this.deviceModel = deviceModel;

            this.Model = this._model;

        }

        private bool SetFirmware()
        {
            // Returns false without touching Firmware when no model handler exists, which is the
            // case right after construction for unknown devices.
            if (this.deviceModel == null)
                return false;

            this._firmware = this.deviceModel.GetFirmware();
            this.Firmware = this._firmware;
            return true;
        }

        public override string GetModel()
        {
            var deviceModel = default(IDeviceModel);

            try
            {
                // When _model already holds this exact string, the web scrape is skipped and the
                // stored value is kept.
                if (this._model != "Canon MB5300 series")
                    this._model = this.LoadModel();

                // Reached only when LoadModel does not throw; on an exception, _model and
                // isCollectByHML keep their earlier values and the error is traced.
                isCollectByHML = false;

                Trace.Write("MODELO: " + _model);
            }
            catch (Exception ex)
            {

                Trace.Write("Erro ao tentar obter os dados pela regra CANON MB5100 Series....");
                Trace.Write(ex.Message);
                Trace.Write(ex.StackTrace);
            }


            // A null or empty result is normalised to "Unknown", so Model is never blank after
            // this method and callers that test for blank Model do not call it again.
            if (this._model == null || this._model == "")
                this._model = "Unknown";

            try
            {

                Trace.Write("modelo: " + this._model.ToLower());
                switch (this._model.ToLower())
                {

                    default:
                        Trace.Write("Entrando na regra default");
                        deviceModel = new HoneywellModelDefault(this.IPAddress, this.Trace);
                        Trace.Write("chegou aqui? linha 190");
                        break;
                }
            }
            catch (Exception ex)
            {

                Trace.Write("Erro ao tentar obter os dados pela regra CANON ir1643i ....");
                Trace.Write(ex.Message);
                Trace.Write(ex.StackTrace);
            }




            this.Model = this._model;
           
            Trace.Write("modelo (teste): " + this.Model);

            return this.Model;
        }
        public override List<Counter> GetCountersList()
        {
            Trace.Write("Obetendo contadores HONEYWELL....");


            Trace.Write("Obetendo contadores HONEYWELL....");

            this.CountersList = new List<Counter>();

            // IsNullOrWhiteSpace already covers the empty case; a blank Model triggers a web
            // scrape through GetModel before counters are read.
            if (string.IsNullOrWhiteSpace(Model) || string.IsNullOrEmpty(Model))
            {
                Model = this.GetModel();
            }


            // Every listed label falls through to default, so each model gets a new
            // HoneywellModelDefault, replacing the field on every call.
            switch (Model)
            {
                case "Canon MB5300 series":
                case "Canon MB5100 series":
                case "Canon MB5400 series":
                case "Canon MB5000 series":
                case "Canon ir C1531":
                case "Canon ir 1643i":
                default:
                    Trace.Write("case default");
                    deviceModel = new HoneywellModelDefault(this.IPAddress, this.Trace);
                    Trace.Write("chegou aqui? linha 255");
                    break;
            }

            // The handler assigned just above is what GetIsScan, GetSuppliesList, GetIsColor and
            // GetStatus later use.
            this.CountersList = deviceModel.GetCountersList();
            

            return this.CountersList;
        }
        public override string GetFirmwareVersion()
        {
            string serial = null;

            Trace.Write("[IP]: " + this._ipAddress);

            String uriString = "http://" + this._ipAddress + @"/main/home.lua?pageid=Home";

            var uri = new Uri(uriString);

            var request = WebRequest.Create(uri);
            // Network or HTTP errors from GetResponse are not caught here and propagate to the
            // caller.
            var response = request.GetResponse();
            var stream = response.GetResponseStream();
            var sr = new StreamReader(stream);
            var content = sr.ReadToEnd();
            response.Close();

            string[] stringSeparators = new string[] { "\n" };
            string[] lines = content.Split(stringSeparators, StringSplitOptions.None);

            // Every iteration parses the whole page, not the current line, so each pass finds the
            // same node; the result is null if the div is absent.
            foreach (var line in lines)
            {
                HtmlDocument resultat = new HtmlDocument();
                resultat.LoadHtml(content);

                HtmlNode nodeSerial = resultat.DocumentNode.SelectSingleNode("//div[@x-ms-format-detection='none']");

                if (nodeSerial != null)
                {
                    serial = nodeSerial.InnerText;
                }
            }



            Trace.Write("[SERIAL]: " + serial);

            return serial;
        }

        /// <summary>
        /// Reads the printer_name div from the system information page and keeps the part after the
        /// first ':' and first '-'.
        /// </summary>
        public override string GetSerialNumber()
        {
            string serial = null;

            Trace.Write("[IP]: " + this._ipAddress);

            String uriString = "http://" + this._ipAddress + @"/statistics/systeminfo.lua?sysnodeid=258&sysnodename=Informações%20do%20Sistema&snodetype=9&pageid=Statistics";

            var uri = new Uri(uriString);

            var request = WebRequest.Create(uri);
            var response = request.GetResponse();
            var stream = response.GetResponseStream();
            var sr = new StreamReader(stream);
            var content = sr.ReadToEnd();
            response.Close();

            string[] stringSeparators = new string[] { "\n" };
            string[] lines = content.Split(stringSeparators, StringSplitOptions.None);

            foreach (var line in lines)
            {
                HtmlDocument resultat = new HtmlDocument();
                resultat.LoadHtml(content);

                HtmlNode nodeSerial = resultat.DocumentNode.SelectSingleNode("//div[@class='printer_name']");

                if (nodeSerial != null)
                {
                    serial = nodeSerial.InnerText;
                }
                // The text "A:B-C" splits into ["A","B-C"], then "B-C" splits into ["B","C"],
                // giving "C". A missing div leaves serial null so Split throws, and text lacking
                // ':' or '-' makes the index access throw.
                string[] resultSerial = serial.Split(':');
                string[] model = resultSerial[1].Split('-');
                serial = model[1];
            }



            Trace.Write("[SERIAL]: " + serial);

            return serial;
        }

        public override string GetMacAdressByHTML()
        {
            string serial = null;

            Trace.Write("[IP]: " + this._ipAddress);

            String uriString = "http://" + this._ipAddress + @"/statistics/netdev.lua?sysnodeid=16385&sysnodename=Interfaces%20de%20Rede&snodetype=9&pageid=Statistics";

            var uri = new Uri(uriString);

            var request = WebRequest.Create(uri);
            var response = request.GetResponse();
            var stream = response.GetResponseStream();
            var sr = new StreamReader(stream);
            var content = sr.ReadToEnd();
            response.Close();

            string[] stringSeparators = new string[] { "\n" };
            string[] lines = content.Split(stringSeparators, StringSplitOptions.None);

            foreach (var line in lines)
            {
                HtmlDocument resultat = new HtmlDocument();
                resultat.LoadHtml(content);

                // This path has no leading "//", so it only matches a table that is a direct child
                // of the document root; otherwise the method returns null.
                HtmlNode nodeSerial = resultat.DocumentNode.SelectSingleNode("table[1]/tbody[1]/tr[1]/th[2]");

                if (nodeSerial != null)
                {
                    serial = nodeSerial.InnerText;
                }
            }



            Trace.Write("[SERIAL]: " + serial);

            return serial;
        }
        public override bool GetIsScan()
        {


            // Returns false until GetCountersList has assigned a handler.
            if (deviceModel != null)
                return deviceModel.GetIsScan();
            else return false;
        }
        public override List<Supply> GetSuppliesList()
        {

            // GetModel does not assign the deviceModel field, so this returns an empty list unless
            // GetCountersList ran earlier.
            if (string.IsNullOrWhiteSpace(Model) || string.IsNullOrEmpty(Model))
            {
                Model = this.GetModel();
            }

            if (deviceModel != null)
                return deviceModel.GetSuppliesList();
            else return new List<Supply>();
        }


        public override bool GetIsCollectByHml()
        {
            return isCollectByHML;
        }
        public override bool GetIsColor()
        {

            var model = Model;


            // All models take the default branch, which defers to the handler or returns false
            // when none is set.
            switch (model)
            {
                default:
                    if (deviceModel != null)
                        return deviceModel.GetIsColor();
                    else return false;
            }
        }
        public override void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
            if (deviceModel != null)
            {
                // A false result from the handler falls back to the base implementation. A true
                // result caches the level and text in _nivel and _status. With no handler, the ref
                // arguments are left as passed.
                if (!deviceModel.GetStatusDevice(ref nivel, ref status))
                    base.GetStatus(ref nivel, ref status);
                else
                {
                    this._nivel = nivel;
                    this._status = status;
                }

            }
        }

        /// <summary>
        /// Scrapes the same system information page as GetSerialNumber and returns the printer_name
        /// text before the first ':', so "X:Y" yields "X".
        /// </summary>
        private string LoadModel()
        {
            string model = null;

            Trace.Write("[IP]: " + this._ipAddress);

            String uriString = "http://" + this._ipAddress + @"/statistics/systeminfo.lua?sysnodeid=258&sysnodename=Informações%20do%20Sistema&snodetype=9&pageid=Statistics";

            var uri = new Uri(uriString);

            var request = WebRequest.Create(uri);
            var response = request.GetResponse();
            var stream = response.GetResponseStream();
            var sr = new StreamReader(stream);
            var content = sr.ReadToEnd();
            response.Close();

            string[] stringSeparators = new string[] { "\n" };
            string[] lines = content.Split(stringSeparators, StringSplitOptions.None);

            foreach (var line in lines)
            {
                HtmlDocument resultat = new HtmlDocument();
                resultat.LoadHtml(content);

                HtmlNode nodeModel = resultat.DocumentNode.SelectSingleNode("//div[@class='printer_name']");

                if (nodeModel != null)
                {
                    model = nodeModel.InnerText;
                }
                // A missing div leaves model null and Split throws; text without ':' makes
                // resultModel[1] throw. GetModel catches both cases.
                string[] resultModel = model.Split(':');
                model = resultModel[0];
                string serialNumber = resultModel[1];
            }



            Trace.Write("[MODEL]: " + model);

            return model;
        }
    }
}
