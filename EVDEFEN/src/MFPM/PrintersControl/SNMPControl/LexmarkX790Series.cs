/*
 * Reads the general page counter of a Lexmark device. It fetches the statistics page over plain
 * HTTP with WebRequest, loads it into an HtmlAgilityPack document, and reads two table cells at
 * fixed XPath positions as the mono and color counts. Progress and errors go to a trace file named
 * for this class. A failed fetch yields an empty list, and at most one General counter is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using HtmlAgilityPack;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Classe para pegar o contador da Impressora da Lexmark x799dte e x792de
    /// </summary>
    public class LexmarkX790Series : ILexmarkCounterBehavior
    {
        #region Atributos

        private string ipAddress;
        private string _httpUser;
        private string _httpPass;
        private string url;

        #endregion

        #region Construtor

        public LexmarkX790Series(string ipAddress)
        {
            this.ipAddress = ipAddress;
            // The statistics URL is fixed when the object is built, and the request carries no
            // credentials.
            url = @"http://" + this.ipAddress + "/cgi-bin/dynamic/printer/config/reports/devicestatistics.html";
        }

        #endregion

        #region Métodos de Leitura

        public List<Counter> GetCountersList()
        {
            var trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "LexmarkX790Series_Counters");
            trace.Write("Acessando impressora: " + this.ipAddress);

            List<Counter> l = new List<Counter>();

            WebRequest requestPrint = null;
            try
            {

                trace.Write("Acessando a web da impressora...");
                requestPrint = WebRequest.Create(url);
            }
            catch (Exception e)
            {

                trace.Write("Erro ao acessar a impressora...");
                trace.Write(e.Message);
                trace.Write(e.StackTrace);
                return new List<Counter>();
            }

            StreamReader responseReader = null;
            string htmlPage = "";
            try
            {
                trace.Write("Capturando os dados da web da impressora...");
                using (WebResponse responseRun = requestPrint.GetResponse())
                {
                    Stream resStreamRun = responseRun.GetResponseStream();
                    using (responseReader = new StreamReader(resStreamRun))
                    {
                        htmlPage = responseReader.ReadToEnd();
                    }
                }
            }
            catch (Exception e)
            {

                trace.Write("Erro ao tentar capturar os dados");
                trace.Write(e.Message);
                trace.Write(e.StackTrace);

                return new List<Counter>();
            }
            var htmlDoc = new HtmlDocument();
            // An empty page leaves the document empty, so both XPath lookups return null and the
            // list stays empty.
            if (htmlPage != "")
            {
                trace.Write("Capturou os dados da impressora...");
                htmlDoc.LoadHtml(htmlPage);

            }

            Counter dp = new Counter(CounterType.General);
            HtmlNodeCollection col = null;
            trace.Write("[NODE]");
            // The cell positions are absolute: row 31 of the fifth table holds mono, row 32 color.
            // HtmlAgilityPack does not insert tbody elements, so the path matches only when the
            // page markup contains tbody.
            col = htmlDoc.DocumentNode.SelectNodes(@"/html/body/table[5]/tbody/tr[31]/td[2]/p");
            // SelectNodes returns null when nothing matches, so a non-null collection has at least
            // one node.
            if (col != null)
            {
                trace.Write(col[0].InnerHtml);
            }
            trace.Write("[/NODE]");
            if (col != null)
            {
                try
                {
                    // If the mono cell cannot be read, the method returns an empty list even when
                    // color could have been read.
                    dp.Mono = Convert.ToInt32(col[0].InnerHtml.Trim());
                }
                catch
                {
                    trace.Write("Nº do contador mono não encontrado...");
                    return l;
                }

            }

            col = htmlDoc.DocumentNode.SelectNodes(@"/html/body/table[5]/tbody/tr[32]/td[2]/p");
            if (col != null)
            {
                // This conversion has no try, so a non-numeric color cell throws out of the
                // method.
                dp.Color = Convert.ToInt32(col[0].InnerHtml.Trim());
            }

            // Example: Mono 8000 and Color 2500 give one General counter with Total 10500; when
            // both are 0 the list stays empty.
            if (dp.Mono > 0 || dp.Color > 0)
            {
                dp.Total = dp.Mono + dp.Color;
                l.Add(dp);
            }
            return l;
        }

        #endregion
    }
}
